using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match on this device: turns, shots dragged on the pucks, the computer's shot, tiles, the
/// power-up, the camera shake and the match's end.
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

	// A drag of one unit is 600 of force, so a drag of 3 units is a full shot.
	private const float DRAG_FORCE = 600f;
	private const float SHRUNK_SCALE = 0.7f;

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

	// Each team's parent, in sibling order, and the colour names that Team0Color/Team1Color index.
	public Transform[] teams;
	public string[] colorNames;
	public int maxTurns = 20;
	public float kaleHitDamage = 10f;

	private int turnCount;
	private bool isFinished;
	private bool touching;
	private bool firstShot = true;
	private PlayaAI selected;
	private Vector3 dragStart;
	private Vector3 cameraPosition;
	private Dictionary<Transform, int> paintedGrids = new Dictionary<Transform, int>();

	void Awake()
	{
		teamNames[0].text = colorNames[PlayerPrefs.GetInt("Team0Color")];
		teamNames[1].text = colorNames[PlayerPrefs.GetInt("Team1Color")];

		// AIGame 0 is a second player on this device; the computer plays otherwise.
		foreach (PlayaAI playa in teams[1].GetComponentsInChildren<PlayaAI>())
		{
			if (PlayerPrefs.GetInt("AIGame", 1) != 0)
			{
				playa.SetAsAI();
			}
			if (VariableKeeper.Instance.opponentIconId != -1)
			{
				playa.GetComponent<tk2dSprite>().SetSprite("icon" + VariableKeeper.Instance.opponentIconId);
			}
		}
		if (VariableKeeper.Instance.currentIconId != -1)
		{
			foreach (PlayaAI playa in teams[0].GetComponentsInChildren<PlayaAI>())
			{
				playa.GetComponent<tk2dSprite>().SetSprite("icon" + VariableKeeper.Instance.currentIconId);
			}
		}
	}

	void Start()
	{
		cameraPosition = Camera.main.transform.position;
		tutorial.SetActive(true);
		tutorial.GetComponent<Tutorial>().StartAnimationTutorial();
	}

	void Update()
	{
		PauseScreenEnable = !isFinished && !tutorial.activeSelf;

		if (Input.GetMouseButton(0))
		{
			if (!touching)
			{
				touching = true;
				RaycastHit2D rayHit = Physics2D.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition).origin, Vector2.zero);
				PlayaAI playa = rayHit.collider != null ? rayHit.collider.GetComponent<PlayaAI>() : null;
				// Only a puck of the team whose turn it is, played by a person, between shots.
				if (PauseScreenEnable && !onPlay && playa != null && playa.teamNo == Turn && !playa.isAI)
				{
					selected = playa;
					dragStart = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				}
			}
		}
		else if (touching)
		{
			touching = false;
			if (selected != null && !onPlay)
			{
				Shoot(selected, (Camera.main.ScreenToWorldPoint(Input.mousePosition) - dragStart) * DRAG_FORCE);
			}
			selected = null;
		}
	}

	void Shoot(PlayaAI playa, Vector2 force)
	{
		if (firstShot)
		{
			firstShot = false;
			tutorial.GetComponent<Tutorial>().EndOfTheTutorial();
		}
		onPlay = true;
		if (!movingList.Contains(playa))
		{
			movingList.Add(playa);
		}
		if (playa.isAI)
		{
			playa.AIShoot();
		}
		else
		{
			playa.Shoot(force);
		}
	}

	/// <summary>
	/// The last puck to stop passes the turn; after maxTurns the team with more tiles wins.
	/// </summary>
	public void EndTurn()
	{
		onPlay = false;
		movingNoMo.Clear();
		if (isFinished)
		{
			return;
		}
		turnCount++;
		if (turnCount >= maxTurns)
		{
			int[] tiles = { 0, 0 };
			foreach (int teamNo in paintedGrids.Values)
			{
				tiles[teamNo]++;
			}
			FinishMatch(tiles[0] > tiles[1] ? 0 : tiles[1] > tiles[0] ? 1 : 2);
			return;
		}
		Turn = Turn == 0 ? 1 : 0;
		if (teams[Turn].GetChild(0).GetComponent<PlayaAI>().isAI)
		{
			StartCoroutine(ComputerTurn());
		}
	}

	/// <summary>
	/// The computer's AIColliders look around for a physics step, then its best-scoring puck shoots.
	/// </summary>
	IEnumerator ComputerTurn()
	{
		yield return new WaitForSeconds(1f);
		List<PlayaAI> pucks = new List<PlayaAI>(teams[Turn].GetComponentsInChildren<PlayaAI>());
		foreach (PlayaAI playa in pucks)
		{
			foreach (Transform child in playa.AIColliders)
			{
				child.gameObject.SetActive(true);
			}
		}
		yield return new WaitForSeconds(Time.fixedDeltaTime * 2);

		PlayaAI best = null;
		int bestScore = -1;
		foreach (PlayaAI playa in pucks)
		{
			int score = playa.CalculateAIScore();
			if (score > bestScore)
			{
				bestScore = score;
				best = playa;
			}
		}
		if (!isFinished)
		{
			Shoot(best, Vector2.zero);
		}
	}

	public void PaintGrid(Transform grid, int teamNo)
	{
		grid.GetComponent<tk2dSprite>().SetSprite("grid" + teamNames[teamNo].text);
		grid.GetChild(0).gameObject.SetActive(true);
		paintedGrids[grid] = teamNo;
	}

	/// <summary>
	/// The team that hit the power-up goes to full size and the other shrinks.
	/// </summary>
	public void TeamKucultBuyult(int teamNo)
	{
		for (int i = 0; i < teams.Length; i++)
		{
			foreach (PlayaAI playa in teams[i].GetComponentsInChildren<PlayaAI>())
			{
				playa.SetScale(i == teamNo ? 1f : SHRUNK_SCALE);
			}
		}
	}

	/// <summary>
	/// Shakes the camera for 0.3 s, by up to intensity / 1000 units (0.5 at most), then puts it back.
	/// </summary>
	public void CameraShake(int intensity)
	{
		StartCoroutine(Shake(Mathf.Clamp(intensity / 1000f, 0f, 0.5f)));
	}

	IEnumerator Shake(float power)
	{
		Transform cam = Camera.main.transform;
		for (float t = 0.3f; t > 0f; t -= Time.deltaTime)
		{
			cam.position = cameraPosition + new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0f) * (t / 0.3f);
			yield return null;
		}
		cam.position = cameraPosition;
	}

	public Color GetDuvarColor(Transform duvar)
	{
		return duvar.GetComponent<tk2dSprite>().color;
	}

	/// <summary>
	/// A hit from the other team takes health off the Kale; at 0 its team loses.
	/// </summary>
	public void KaleHit(KaleAI kale, PlayaAI playa)
	{
		int kaleTeam = System.Array.IndexOf(Kales, kale);
		if (playa.teamNo == kaleTeam || isFinished)
		{
			return;
		}
		kale.health = Mathf.Clamp(kale.health - kaleHitDamage, 0f, 100f);
		if (kale.health <= 0f)
		{
			FinishMatch(playa.teamNo);
		}
	}

	/// <summary>
	/// winner: 0 this player's team, 1 the other, 2 a draw. A win adds the prize less the bet, a
	/// loss takes the bet, as leaving the match does.
	/// </summary>
	void FinishMatch(int winner)
	{
		isFinished = true;
		PauseScreenEnable = false;

		PlayerPrefs.SetInt("EndResult", winner);
		VariableKeeper.Instance.winnerId = winner;
		VariableKeeper.Instance.isShowingFinishScene = true;
		if (winner == 0)
		{
			PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") + PlayerPrefs.GetInt("PrizeAmount") - PlayerPrefs.GetInt("BetAmount"));
		}
		else if (winner == 1)
		{
			PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") - PlayerPrefs.GetInt("BetAmount"));
		}

		loadingScreen.SetActive(true);
	}
}
