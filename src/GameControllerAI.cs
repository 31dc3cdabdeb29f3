using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match's turns, tiles, castles and screens. Only what the pucks and the match screen call so
/// far; the match comes with its own job.
/// </summary>
public class GameControllerAI : MonoBehaviour
{
	private static GameControllerAI myInstance = null;

	public static GameControllerAI Instance
	{
		get
		{
			if (myInstance == null)
			{
				myInstance = FindObjectOfType(typeof(GameControllerAI)) as GameControllerAI;
			}
			if (myInstance == null)
			{
				GameObject obj = new GameObject("GameControllerAI");
				myInstance = obj.AddComponent(typeof(GameControllerAI)) as GameControllerAI;
			}
			return myInstance;
		}
	}

	public List<PlayaAI> movingList = new List<PlayaAI>();
	public List<PlayaAI> movingNoMo = new List<PlayaAI>();
	public bool onPlay;
	public int Turn;
	public tk2dTextMesh[] teamNames;
	public KaleAI[] Kales;
	public bool PauseScreenEnable;
	public GameObject tutorial;
	public Transform plusTenTexts;
	public GameObject loadingScreen;

	public void EndTurn()
	{
	}

	public void PaintGrid(Transform grid, int teamNo)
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
