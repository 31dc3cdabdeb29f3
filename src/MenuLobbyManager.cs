using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The online lobby's messages between the two players; it lives through every scene. As on a
/// host, a CallRpc runs here and on the client, and a CallCmd runs on the server.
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

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		NetworkManager.OnPeerConnect += OnClientJoined;
		NetworkManager.OnPeerDisconnect += OnOtherSideLost;
	}

	/// <summary>
	/// Only the server hears of a client joining; both sides then show the last picture.
	/// </summary>
	void OnClientJoined()
	{
		OppenentFinder.Instance.isClientJoined = true;
		RpcClientJoined();
		NetworkManager.Send(this, "RpcClientJoined");
	}

	public void RpcClientJoined()
	{
		StartCoroutine(GetLastPicWhileSearching());
	}

	/// <summary>
	/// The last picture's change runs in the search, which starts half a second after the arena's
	/// click; a join that comes sooner waits for it.
	/// </summary>
	IEnumerator GetLastPicWhileSearching()
	{
		while (!OppenentFinder.Instance.isFindingOppenent)
		{
			yield return null;
		}
		OppenentFinder.Instance.getLastPic();
	}

	/// <summary>
	/// Losing the other side mid-match ends it for the one left.
	/// </summary>
	void OnOtherSideLost()
	{
		GameController gc = FindObjectOfType(typeof(GameController)) as GameController;
		if (gc != null)
		{
			gc.OtherSideLost();
		}
	}

	/// <summary>
	/// Two different colours; the client sees them swapped, its own first.
	/// </summary>
	public void getColorIds()
	{
		int color1 = Random.Range(0, 5);
		int color2 = (color1 + Random.Range(1, 5)) % 5;
		RpcSendColorIds(color1, color2);
		NetworkManager.Send(this, "RpcSendColorIds", color1, color2);
	}

	public void RpcSendColorIds(int color1, int color2)
	{
		if (isServer)
		{
			OppenentFinder.Instance.getOnlineColors(color1, color2, false);
		}
		else
		{
			OppenentFinder.Instance.getOnlineColors(color2, color1, true);
		}
	}

	public void CallCmdSendClientNameAndPic(string playerName, string facebookId)
	{
		NetworkManager.Send(this, "CmdSendClientNameAndPic", playerName, facebookId);
	}

	public void CmdSendClientNameAndPic(string playerName, string facebookId)
	{
		OppenentFinder.Instance.getOnlineOpponentName(playerName);
	}

	public void CallRpcSendServerNameAndPic(string playerName, string facebookId)
	{
		RpcSendServerNameAndPic(playerName, facebookId);
		NetworkManager.Send(this, "RpcSendServerNameAndPic", playerName, facebookId);
	}

	public void RpcSendServerNameAndPic(string playerName, string facebookId)
	{
		if (!isServer)
		{
			OppenentFinder.Instance.getOnlineOpponentName(playerName);
		}
	}

	public void CallCmdSendReadyFlag()
	{
		NetworkManager.Send(this, "CmdSendReadyFlag");
	}

	public void CmdSendReadyFlag()
	{
		VariableKeeper.Instance.isClientReady = true;
	}
}
