/*
 * Waits half a second, then starts the intro animation. The audio plays once when the animation is
 * 30% through, and at its end a loading object is shown and "MainScene" loads. Awake applies the
 * saved "Sound" volume, which defaults to 1.
 */
using UnityEngine;

public class FirstScriptEver : MonoBehaviour {

	private SkeletonAnimation anim;
	private AudioSource sound;
	public GameObject loading;

	private float firstWait = 0.5f;
	private bool firstFlag;
	private bool soundFlag;

	// Use this for initialization
	void Awake () {
		anim = GetComponent<SkeletonAnimation>();
		sound = GetComponent<AudioSource>();
		AudioListener.volume = PlayerPrefs.GetFloat("Sound",1.0f);
	}

	void Start() {
	}
	
	// Update is called once per frame
	void Update () {
		if(firstWait > 0)
			firstWait -= Time.deltaTime;
		else if(firstWait <= 0 && firstFlag == false) {
			firstFlag = true;
			anim.AnimationName = "animation";
		}

		if(anim.state.GetCurrent(0) != null) {
			// With an endTime of 2 seconds, the sound starts at 0.6 seconds. soundFlag stops it
			// from restarting.
			if(anim.state.GetCurrent(0).time >= anim.state.GetCurrent(0).endTime * 0.3f && soundFlag == false) {
				soundFlag = true;
				sound.Play();
			}

			if(anim.state.GetCurrent(0).time >= anim.state.GetCurrent(0).endTime) {
				loading.SetActive(true);
				Application.LoadLevel("MainScene");
			}
		}
			
	}
}
