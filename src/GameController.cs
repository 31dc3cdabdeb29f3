using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match's turns, tiles, castles and screens. Only what the pucks and the match screen call so
/// far; the match comes with its own job.
/// </summary>
public class GameController : MonoBehaviour
{
	private static GameController myInstance = null;

	public static GameController Instance
	{
		get
		{
			if (myInstance == null)
			{
				myInstance = FindObjectOfType(typeof(GameController)) as GameController;
			}
			if (myInstance == null)
			{
				GameObject obj = new GameObject("GameController");
				myInstance = obj.AddComponent(typeof(GameController)) as GameController;
			}
			return myInstance;
		}
	}

	public List<Playa> movingList = new List<Playa>();
	public List<Playa> movingNoMo = new List<Playa>();
	public bool onPlay;
	public int Turn;
	public tk2dTextMesh[] teamNames;
	public Kale[] Kales;
	public bool PauseScreenEnable;
	public GameObject tutorial;
	public Transform plusTenTexts;
	public GameObject loadingScreen;
	public bool isAllReady;
	public bool isServer;

	public void CallRpcEndTurn()
	{
	}

	public void paintGrid(GameObject grid, int teamNo)
	{
	}

	public void TeamKucultBuyult(int teamNo)
	{
	}

	public void CameraShake(int intensity)
	{
	}

	public Color GetDuvarColor(Transform duvar)
	{
		return Color.white;
	}
}
