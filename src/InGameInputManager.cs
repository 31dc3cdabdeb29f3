using UnityEngine;

/// <summary>
/// The online match's messages between the two players. Only what the match screen calls so far;
/// the messages come with the online job.
/// </summary>
public class InGameInputManager : MonoBehaviour
{
	private static InGameInputManager myInstance = null;

	public static InGameInputManager Instance
	{
		get
		{
			if (myInstance == null)
			{
				myInstance = FindObjectOfType(typeof(InGameInputManager)) as InGameInputManager;
			}
			if (myInstance == null)
			{
				GameObject obj = new GameObject("InGameInputManager");
				myInstance = obj.AddComponent(typeof(InGameInputManager)) as InGameInputManager;
			}
			return myInstance;
		}
	}

	public bool isServer;

	public void CallCmdForfeited(bool isServerForfeited)
	{
	}

	public void CallCmdShowOpponentChat(string text)
	{
	}

	public void CallRpcShowOpponentChat(string text)
	{
	}
}
