/*
 * Shows or hides the drag animation object that illustrates the tutorial gesture.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour {


    public GameObject dragAnim;

    int lastTutorialNo;

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {

    }

    public void StartAnimationTutorial()
    {
        dragAnim.SetActive(true);
    }

    /// <summary>
    /// Deactivates only when active, so repeated calls do nothing.
    /// </summary>
    public void EndOfTheTutorial()
    {
        if (dragAnim.activeSelf == true)
        {
            dragAnim.SetActive(false);
        }
    }

    public int LastTutorialNo
    {
        get
        {
            return lastTutorialNo;
        }
    }
}
