using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// The online matchmaking: an arena's search joins that arena's open match or creates one, and a
/// destroyed match leads to the match against the computer or back to the menu.
/// </summary>
public class GameFinder : MonoBehaviour
{
	private static GameFinder myInstance = null;

	public static GameFinder Instance
	{
		get
		{
			if (myInstance == null)
			{
				myInstance = FindObjectOfType(typeof(GameFinder)) as GameFinder;
			}
			if (myInstance == null)
			{
				GameObject obj = new GameObject("GameFinder");
				myInstance = obj.AddComponent(typeof(GameFinder)) as GameFinder;
			}
			return myInstance;
		}
	}

	/// <summary>
	/// The side that joins is the client; the side that creates the match is the server. With the
	/// port taken by another arena's match this side is neither, and the search runs out.
	/// </summary>
	public void startGameFinder(string arena)
	{
		// Online until the search falls back to the computer, so the finish scene reads the winner
		// from this side's seat.
		VariableKeeper.Instance.isAiGame = false;
		foreach (MatchInfoSnapshot match in NetworkManager.ListMatches())
		{
			if (match.name == arena && NetworkManager.JoinMatch(match.networkId))
			{
				VariableKeeper.Instance.isServer = false;
				MenuLobbyManager.Instance.isServer = false;
				OppenentFinder.Instance.isJoiningToALobby = true;
				VariableKeeper.Instance.currentMatchID = match.networkId;
				return;
			}
		}
		ulong networkId;
		bool created = NetworkManager.CreateMatch(arena, out networkId);
		VariableKeeper.Instance.isServer = created;
		MenuLobbyManager.Instance.isServer = created;
		VariableKeeper.Instance.currentMatchID = networkId;
	}

	public void destroyMatch(bool loadAIScene)
	{
		destroyMatch(loadAIScene, false);
	}

	public void destroyMatch(bool loadAIScene, bool noMatch)
	{
		NetworkManager.DestroyMatch();
		VariableKeeper.Instance.currentMatchID = 0;
		if (loadAIScene)
		{
			SceneManager.LoadScene("GameSceneWithAI");
		}
		else if (noMatch)
		{
			VariableKeeper.Instance.noMatchFounded = true;
			SceneManager.LoadScene("MainScene");
		}
		else if (VariableKeeper.Instance.isServer)
		{
			// The server's session ends in the offline scene; the client moves its own menu.
			SceneManager.LoadScene("MainScene");
		}
	}

	/// <summary>
	/// The server loads the online game scene, and the client follows.
	/// </summary>
	public void getGameScene()
	{
		NetworkManager.ServerChangeScene("GameScene");
	}
}
