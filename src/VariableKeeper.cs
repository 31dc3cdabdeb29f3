/* Aggregates all significant variables for transferring them within the scenes.*/

using UnityEngine;

public class VariableKeeper : MonoBehaviour
{
    #region Singleton

    private  static VariableKeeper myInstance = null;
    /// <summary>
    /// Searches with FindObjectOfType only while the cached reference is null, and creates an
    /// object named VariableKeeper if none exists; that object's Awake then keeps it across scenes.
    /// </summary>
    public static VariableKeeper Instance
    {
        get
        {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof (VariableKeeper)) as VariableKeeper;
            }
            //If still null, create a new one
            if (myInstance == null)
            {
                GameObject obj = new GameObject("VariableKeeper");
                myInstance = obj.AddComponent(typeof (VariableKeeper)) as VariableKeeper;

            }
            return myInstance;
        }

    }
    #endregion

    /// <summary>
    /// Separate from myInstance: set by the first Awake and used only to destroy later copies.
    /// </summary>
    private static VariableKeeper thisInstance;

    public bool isShowingFinishScene;
    public bool isEnteringAIMatch;
    public bool isMatchFinished;
    public bool noMatchFounded;

    public bool isServer;
    public bool isAiGame;

    public bool isClientReady;

    public bool isServerDisconnected;

    /// <summary>
    /// Stays -1 until a result is set; leaving a match against the computer sets it to 1.
    /// </summary>
    public int winnerId = -1;

    public int teamColorId1 = 1;
    public int teamColorId2 = 2;

    public int aiPicId;

    public int betAmount;

    public int currentIconId;
    public int opponentIconId;

    public ulong currentMatchID = 0;

    public string message ="";


    public string playerName0 ="";
    public string playerName1 ="";
   


    public string currentSpecialName;
    public string opponentSpecialName;


    private void Awake()
    {
        if(thisInstance != null)
        {
            Destroy(gameObject);
            return;
        }
        thisInstance = this;

        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
    }

    /// <summary>
    /// Clears only these four match-flow flags; winnerId, names, bet and the other fields keep
    /// their values.
    /// </summary>
    public void resetValues()
    {
        isShowingFinishScene = false;

        isMatchFinished = false;

        noMatchFounded = false;

        isEnteringAIMatch = false;
    }

}
