using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The online matchmaking. The search comes with the online job; destroying a match already
/// loads the match against the computer or brings the menu back with "No Match Found".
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

	public void startGameFinder(string arena)
	{
	}

	public void destroyMatch(bool loadAIScene)
	{
		destroyMatch(loadAIScene, false);
	}

	public void destroyMatch(bool loadAIScene, bool noMatch)
	{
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
	}

	public void getGameScene()
	{
	}
}
