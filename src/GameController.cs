using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The online match: the server's player is team 0 and the client's team 1. Shots, turns and the
/// end go through the server, so that both boards move alike. As on a host, a CallRpc runs here
/// and on the client, and a CallCmd runs on the server.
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

	// A drag of one unit is 600 of force, so a drag of 3 units is a full shot.
	private const float DRAG_FORCE = 600f;
	private const float SHRUNK_SCALE = 0.7f;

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

	// Each team's parent, in sibling order, and the colour names that Team0Color/Team1Color index.
	public Transform[] teams;
	public string[] colorNames;
	public int maxTurns = 20;
	public float kaleHitDamage = 10f;

	private int myTeam;
	private int turnCount;
	private bool isFinished;
	private bool touching;
	private Playa selected;
	private Vector3 dragStart;
	private Vector3 cameraPosition;
	private Dictionary<GameObject, int> paintedGrids = new Dictionary<GameObject, int>();

	void Awake()
	{
		isServer = VariableKeeper.Instance.isServer;
		myTeam = isServer ? 0 : 1;
		teamNames[0].text = colorNames[PlayerPrefs.GetInt("Team0Color")];
		teamNames[1].text = colorNames[PlayerPrefs.GetInt("Team1Color")];
	}

	/// <summary>
	/// The client tells the server that it has the scene; then both are ready.
	/// </summary>
	void Start()
	{
		cameraPosition = Camera.main.transform.position;
		if (!isServer)
		{
			NetworkManager.Send(this, "CmdClientReady");
		}
	}

	public void CmdClientReady()
	{
		RpcAllReady();
		NetworkManager.Send(this, "RpcAllReady");
	}

	public void RpcAllReady()
	{
		isAllReady = true;
	}

	void Update()
	{
		PauseScreenEnable = isAllReady && !isFinished;

		if (Input.GetMouseButton(0))
		{
			if (!touching)
			{
				touching = true;
				RaycastHit2D rayHit = Physics2D.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition).origin, Vector2.zero);
				Playa playa = rayHit.collider != null ? rayHit.collider.GetComponent<Playa>() : null;
				// Only a puck of this player's team, on its turn, between shots.
				if (PauseScreenEnable && !onPlay && Turn == myTeam && playa != null && playa.teamNo == myTeam)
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
				Vector2 force = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - dragStart) * DRAG_FORCE;
				CallCmdShoot(selected.transform.GetSiblingIndex(), force.x, force.y);
			}
			selected = null;
		}
	}

	public void CallCmdShoot(int puckIndex, float forceX, float forceY)
	{
		onPlay = true;
		if (isServer)
		{
			CmdShoot(puckIndex, forceX, forceY);
		}
		else
		{
			NetworkManager.Send(this, "CmdShoot", puckIndex, forceX, forceY);
		}
	}

	public void CmdShoot(int puckIndex, float forceX, float forceY)
	{
		RpcShoot(puckIndex, forceX, forceY);
		NetworkManager.Send(this, "RpcShoot", puckIndex, forceX, forceY);
	}

	/// <summary>
	/// The shot of the team whose turn it is, on both boards.
	/// </summary>
	public void RpcShoot(int puckIndex, float forceX, float forceY)
	{
		Playa playa = teams[Turn].GetChild(puckIndex).GetComponent<Playa>();
		onPlay = true;
		if (!movingList.Contains(playa))
		{
			movingList.Add(playa);
		}
		playa.Shoot(new Vector2(forceX, forceY));
	}

	/// <summary>
	/// Sends the server's places of the pucks with the turn's end.
	/// </summary>
	public void CallRpcEndTurn()
	{
		List<string> places = new List<string>();
		foreach (Transform team in teams)
		{
			foreach (Transform puck in team)
			{
				places.Add(puck.position.x.ToString(CultureInfo.InvariantCulture) + "," + puck.position.y.ToString(CultureInfo.InvariantCulture));
			}
		}
		string state = string.Join(";", places);
		RpcEndTurn(state);
		NetworkManager.Send(this, "RpcEndTurn", state);
	}

	/// <summary>
	/// Passes the turn; after maxTurns the server finds the team with more tiles the winner. The
	/// client's pucks take the server's places, as a power-up's resizing runs with each side's frames
	/// and may part the boards.
	/// </summary>
	public void RpcEndTurn(string places)
	{
		if (!isServer)
		{
			string[] place = places.Split(';');
			int i = 0;
			foreach (Transform team in teams)
			{
				foreach (Transform puck in team)
				{
					string[] xy = place[i++].Split(',');
					puck.position = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), puck.position.z);
					puck.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				}
			}
		}
		onPlay = false;
		movingNoMo.Clear();
		if (isFinished)
		{
			return;
		}
		turnCount++;
		if (turnCount >= maxTurns)
		{
			if (isServer)
			{
				int[] tiles = { 0, 0 };
				foreach (int teamNo in paintedGrids.Values)
				{
					tiles[teamNo]++;
				}
				CallRpcFinishMatch(tiles[0] > tiles[1] ? 0 : tiles[1] > tiles[0] ? 1 : 2);
			}
			return;
		}
		Turn = Turn == 0 ? 1 : 0;
	}

	public void paintGrid(GameObject grid, int teamNo)
	{
		grid.GetComponent<tk2dSprite>().SetSprite("grid" + teamNames[teamNo].text);
		grid.transform.GetChild(0).gameObject.SetActive(true);
		paintedGrids[grid] = teamNo;
	}

	/// <summary>
	/// The team that hit the power-up goes to full size and the other shrinks.
	/// </summary>
	public void TeamKucultBuyult(int teamNo)
	{
		for (int i = 0; i < teams.Length; i++)
		{
			foreach (Playa playa in teams[i].GetComponentsInChildren<Playa>())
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
	/// A hit from the other team takes health off the Kale on both boards; at 0 the server ends the
	/// match.
	/// </summary>
	public void KaleHit(Kale kale, Playa playa)
	{
		int kaleTeam = System.Array.IndexOf(Kales, kale);
		if (playa.teamNo == kaleTeam || isFinished)
		{
			return;
		}
		kale.health = Mathf.Clamp(kale.health - kaleHitDamage, 0f, 100f);
		if (kale.health <= 0f && isServer)
		{
			CallRpcFinishMatch(playa.teamNo);
		}
	}

	public void CallRpcFinishMatch(int winner)
	{
		RpcFinishMatch(winner);
		NetworkManager.Send(this, "RpcFinishMatch", winner);
	}

	public void RpcFinishMatch(int winner)
	{
		FinishMatch(winner);
	}

	/// <summary>
	/// The other side is gone: this player wins.
	/// </summary>
	public void OtherSideLost()
	{
		if (!isFinished)
		{
			VariableKeeper.Instance.isServerDisconnected = true;
			FinishMatch(myTeam);
		}
	}

	/// <summary>
	/// winner is a team: 0 the server's, 1 the client's, 2 a draw (the menu turns it round for the
	/// client). A win adds the prize less the bet, a loss takes the bet.
	/// </summary>
	void FinishMatch(int winner)
	{
		isFinished = true;
		PauseScreenEnable = false;

		PlayerPrefs.SetInt("EndResult", winner);
		VariableKeeper.Instance.winnerId = winner;
		VariableKeeper.Instance.isShowingFinishScene = true;
		if (winner == myTeam)
		{
			PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") + PlayerPrefs.GetInt("PrizeAmount") - PlayerPrefs.GetInt("BetAmount"));
		}
		else if (winner != 2)
		{
			PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") - PlayerPrefs.GetInt("BetAmount"));
		}

		loadingScreen.SetActive(true);
	}
}
