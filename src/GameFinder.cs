using UnityEngine;

/// <summary>
/// The online matchmaking. Only what the menu calls so far; the search comes with the online job.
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
	}

	public void getGameScene()
	{
	}
}
