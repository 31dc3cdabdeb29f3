using UnityEngine;

/// <summary>
/// The online lobby's messages between the two players. Only what the menu calls so far; the
/// messages come with the online job.
/// </summary>
public class MenuLobbyManager : MonoBehaviour
{
	private static MenuLobbyManager myInstance = null;

	public static MenuLobbyManager Instance
	{
		get
		{
			if (myInstance == null)
			{
				myInstance = FindObjectOfType(typeof(MenuLobbyManager)) as MenuLobbyManager;
			}
			if (myInstance == null)
			{
				GameObject obj = new GameObject("MenuLobbyManager");
				myInstance = obj.AddComponent(typeof(MenuLobbyManager)) as MenuLobbyManager;
			}
			return myInstance;
		}
	}

	public bool isServer;

	public void getColorIds()
	{
	}

	public void CallCmdSendClientNameAndPic(string playerName, string facebookId)
	{
	}

	public void CallRpcSendServerNameAndPic(string playerName, string facebookId)
	{
	}

	public void CallCmdSendReadyFlag()
	{
	}
}
