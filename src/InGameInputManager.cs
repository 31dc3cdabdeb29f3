using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The online match's messages between the two players: the forfeit and the chat. As on a host, a
/// CallRpc runs here and on the client, and a CallCmd runs on the server.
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

	void Awake()
	{
		isServer = VariableKeeper.Instance.isServer;
	}

	public void CallCmdForfeited(bool isServerForfeited)
	{
		if (isServer)
		{
			CmdForfeited(isServerForfeited);
		}
		else
		{
			NetworkManager.Send(this, "CmdForfeited", isServerForfeited);
		}
	}

	/// <summary>
	/// The side that left loses, on both sides.
	/// </summary>
	public void CmdForfeited(bool isServerForfeited)
	{
		GameController.Instance.CallRpcFinishMatch(isServerForfeited ? 1 : 0);
	}

	public void CallCmdShowOpponentChat(string text)
	{
		NetworkManager.Send(this, "CmdShowOpponentChat", text);
	}

	public void CmdShowOpponentChat(string text)
	{
		UIController.Instance.ShowOpponentChatBalloon(text);
	}

	public void CallRpcShowOpponentChat(string text)
	{
		RpcShowOpponentChat(text);
		NetworkManager.Send(this, "RpcShowOpponentChat", text);
	}

	public void RpcShowOpponentChat(string text)
	{
		if (!isServer)
		{
			UIController.Instance.ShowOpponentChatBalloon(text);
		}
	}
}
