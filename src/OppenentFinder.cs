/*
 * Runs the opponent matchmaking screen and the post-match result screen. Update drives a chain of
 * flag-gated countdowns: a short pause starts a 15 s search that flips random opponent pictures.
 * The search ends in one of two ways. An online opponent arrives through getLastPic, or the timer
 * expires, in which case arena 1 falls back to an AI opponent with a random name, picture and
 * colours, and other arenas destroy the match. Coin coroutines then animate the bets into the
 * prize pot. After a match, getFinishScene shows the same scene and pays the pot to the winner or
 * splits it on a draw, then either offers a randomly answered replay or returns to the menu.
 * Choices are written to PlayerPrefs and VariableKeeper for use outside this screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OppenentFinder : MonoBehaviour {

	/// <summary>
	/// Holds one hidden GameObject per loaded sprite. Its indices are the picture ids that
	/// getRandomOppenentPic picks and that activateWinner and removeFinishScene read back through
	/// VariableKeeper.aiPicId.
	/// </summary>
	List<GameObject> picList = new List<GameObject> ();
	public Transform oppenentPicList;
	public Transform cups;
	public Transform player1Colors;
	public Transform player2Colors;
	public Transform opponentFinderScene;

	//Text variables
	public tk2dTextMesh oppenentNameText;
	public tk2dTextMesh opponentCoinText;
	public tk2dTextMesh userCoinText;
	public tk2dTextMesh prizeText;
	public tk2dTextMesh emoteText;
	public tk2dTextMesh replayText;
	public tk2dTextMesh userColorNameText;
	public tk2dTextMesh opponentColorNameText;
	tk2dTextMesh winnerText;

	public GameObject defaultPic;
	public GameObject prizeArea;
	public GameObject userBetArea;
	public GameObject opponentBetArea;
	public GameObject loading;
	public GameObject opponentWinner;
	public GameObject userWinner;
	public GameObject replayArea;
	/// <summary>
	/// Holds the scene's resting local position, captured by getFinishScene before it moves the
	/// scene to zero. Vector3.zero means nothing has been captured yet, and getScene checks for
	/// that before restoring.
	/// </summary>
	Vector3 defaultPosition = new Vector3 ();
	public Renderer player1BackRenderer;
	public Renderer player2BackRenderer;

	/// <summary>
	/// This countdown is shared by the isWaiting to isWaiting6 phases, and each phase resets it to
	/// what the next phase expects (0.5 s or 2 s).
	/// </summary>
	float waitTimer = 0.5f;
	float oppenentPicChangeTime = 0.075f;
	float onlineWaitTimer;
	float maxWaitTimer;
	float replayWaitTimer;
	float opponentFindTimer;
	float tempFindTimer;
	float destroyWaitTimer;
	float coinTimer = 2f;
	/// <summary>
	/// This is the delay between coin-counter steps. Every counter runs 25 steps, so a full
	/// animation lasts about 2 s.
	/// </summary>
	float coinWaitTimer = 0.08f;

	public GameObject currentPic;
	/// <summary>
	/// -1 means no list picture has been shown yet, so the first pick may be any index.
	/// </summary>
	int currentPicId = -1;
	/// <summary>
	/// The amount moved per counter step is a twenty-fifth of the bet or prize. For example, an
	/// arena 2 bet of 100 gives 4.
	/// </summary>
	int coinChangeAmount;
	/// <summary>
	/// These are the values currently displayed while the counters animate toward prizeAmount or
	/// zero.
	/// </summary>
	int tempPrizeAmount;
	int tempBetAmount;
	int tempColorId1;
	int tempColorId2;
	int playArenaId;
	public int betAmount;
	public int prizeAmount;

	public bool isWaiting;
	public bool isWaiting2;
	public bool isWaiting3;
	public bool isWaiting4;
	public bool isWaiting5;
	public bool isWaiting6;
	public bool isWaiting7;
	public bool isWaiting8;
	public bool isFindingOppenent;
	public bool isCoinsCollecting;
	public bool isLastChange;
	public bool isOnlineGame;
	public bool isJoiningToALobby;
	public bool isClientJoined;
	bool isLastPicShown;
	bool flag2;
	bool isDraw;
	bool isReplaying;
	bool willReplay;
	bool isWaitingForMatchToDestroy;
	public ParticleSystem coinParticle;
	public ParticleSystem coinParticle2;
	public ParticleSystem userWinParticle;
	public ParticleSystem opponentWinParticle;
	ParticleSystem winnerParticle;

	public Pics pics;
	public List<string> nickNames = new List<string>();
	public List<string> maleNames = new List<string>();

	static OppenentFinder myInstance = null;

	/// <summary>
	/// Returns the cached component, or else the first one found in the scene, or else a new
	/// GameObject carrying a fresh component.
	/// </summary>
	public static OppenentFinder Instance {
		get
		{
			if(myInstance == null)
			{
				myInstance = FindObjectOfType(typeof(OppenentFinder)) as OppenentFinder;
			}
			if (myInstance == null) 
			{
				GameObject go = new GameObject("OppenentFinder");
				myInstance = go.AddComponent(typeof(OppenentFinder)) as OppenentFinder;
			}
			return myInstance;
		}
	}

	/// <summary>
	/// Builds the picture list and both name lists before any search can use them. A particle
	/// sorting order of 5 draws the coins above the opponent pictures, which use 3.
	/// </summary>
	void Awake()
	{
		getOppenentSprites ();
		LoadNickNames ();
		LoadMaleNames ();
		coinParticle.GetComponent<Renderer> ().sortingOrder = 5;
		coinParticle2.GetComponent<Renderer> ().sortingOrder = 5;
		userWinParticle.GetComponent<Renderer> ().sortingOrder = 5;
		opponentWinParticle.GetComponent<Renderer> ().sortingOrder = 5;
	}

	void Update()
	{
		// After the initial 0.5 s pause the search starts, with a 25 s give-up limit.
		if (isWaiting) {
			waitTimer -= Time.deltaTime;
			if (waitTimer <= 0f) {
				isWaiting = false;
				isFindingOppenent = true;
				maxWaitTimer = 25f;
				waitTimer = 0.5f;
			}
		}

		// Runs once an opponent is fixed and starts the pot-filling coroutine together with the
		// coin particles.
		if (isWaiting2) {
			waitTimer -= Time.deltaTime;
			if (waitTimer <= 0f) {
				isWaiting2 = false;
				StartCoroutine (coinCounter ());
				SoundManager.Instance.PlaySound (Sound.Coin);
				coinParticle.enableEmission = true;
				coinParticle2.enableEmission = true;
				// If an online name never arrived, a guest name is shown instead, but AI games
				// keep their generated name.
				if (oppenentNameText.text == string.Empty && !VariableKeeper.Instance.isAiGame) {
					oppenentNameText.text = "Guest_" + Random.Range (1000, 9999);
					Debug.LogError ("Name not receieved");
				}
				oppenentNameText.gameObject.SetActive (true);
				waitTimer = 0.5f;
			}
		}

		// coinCounter sets this flag when the pot is full, and the loading object appears once the
		// shared timer runs out.
		if (isWaiting3) {
			waitTimer -= Time.deltaTime;
			if (waitTimer <= 0f) {
				isWaiting3 = false;
				loading.SetActive (true);
			}
		}

		// getFinishScene sets this flag. It picks the whole-pot animation for a winner or the
		// split one for a draw, and leaves 2 s on the timer for the isWaiting5 phase.
		if (isWaiting4) {
			waitTimer -= Time.deltaTime;
			if (waitTimer <= 0f) {
				isWaiting4 = false;
				waitTimer = 2f;
				if (!isDraw) {
					StartCoroutine (finishCoinCounter ());
					SoundManager.Instance.PlaySound (Sound.Coin);
					winnerParticle.enableEmission = true;
				} else {
					StartCoroutine (finishDrawCoinCounter ());
					SoundManager.Instance.PlaySound (Sound.Coin);
					userWinParticle.enableEmission = true;
					opponentWinParticle.enableEmission = true;
				}
			}
		}

		// This flag is set when a finish counter ends, and after 2 s the screen returns to the
		// menu. A pending replay request pauses this countdown.
		if (isWaiting5 && !isReplaying) {
			waitTimer -= Time.deltaTime;
			if (waitTimer <= 0f) {
				isWaiting5 = false;
				VariableKeeper.Instance.isMatchFinished = true;
				returnToMenu ();
			}
		}

		// The answer comes after a random 1.5–3 s delay, with 0 meaning the delay has not been
		// chosen yet. Random.Range(0, 3) yields 0, 1 or 2, so the opponent rejects in 2 of 3
		// cases.
		if (isReplaying) {
			if (replayWaitTimer == 0f) {
				replayWaitTimer = Random.Range (1.5f, 3f);
			}
			replayWaitTimer -= Time.deltaTime;
			if (replayWaitTimer <= 0f) {
				if (Random.Range (0, 3) < 2) {
					emoteText.text = "No Thanks !";
					willReplay = false;
					replayText.color = Color.red;
					replayText.text = "Opponent Rejected";
				} else {
					emoteText.text = "Lets do it !";
					willReplay = true;
					replayText.color = Color.green;
					replayText.text = "Opponent Confirmed";
				}
				replayArea.transform.FindChild ("emote").gameObject.SetActive (true);
				isWaiting6 = true;
				isReplaying = false;
			}
		}

		// Shows the answer for the 2 s set by replayRequest. An acceptance shows loading, while a
		// rejection closes the replay area and calls MoveOrtaAlan(1).
		if (isWaiting6) {
			waitTimer -= Time.deltaTime;
			if (waitTimer <= 0f) {
				isWaiting6 = false;
				waitTimer = 0.5f;
				if (willReplay) {
					loading.SetActive (true);
				} else {
					replayArea.SetActive (false);
					MenuController.Instance.MoveOrtaAlan (1);
				}
			}
		}

		// This is the online reveal, 0.8 s after getLastPic. It ends the search and shows the bet
		// areas, and only the server asks for colour ids.
		if (isWaiting8) {
			onlineWaitTimer -= Time.deltaTime;
			if (onlineWaitTimer <= 0f) {
				isFindingOppenent = false;
				isWaiting2 = true;
				prizeArea.SetActive (true);
				opponentBetArea.SetActive (true);
				userBetArea.SetActive (true);
				if (MenuLobbyManager.Instance.isServer) {
					MenuLobbyManager.Instance.getColorIds ();
				}
				isWaiting8 = false;
			}
		}

		// Only a non-server waits here, with the 4 s set by returnToMenu, before moving back.
		if (isWaitingForMatchToDestroy) {
			destroyWaitTimer -= Time.deltaTime;
			if (destroyWaitTimer <= 0f) {
				isWaitingForMatchToDestroy = false;
				MenuController.Instance.MoveOrtaAlan (1);
			}
		}

		// opponentFindTimer and tempFindTimer use 0 to mean "not set". The search lasts 15 s, and
		// the picture changes each time the timer drops another oppenentPicChangeTime (0.075 s)
		// below its last mark.
		if (isFindingOppenent) {
			if (opponentFindTimer == 0f) {
				opponentFindTimer = 15f;
			}
			if (tempFindTimer == 0f) {
				tempFindTimer = opponentFindTimer - oppenentPicChangeTime;
			}
			opponentFindTimer -= Time.deltaTime;
			if (opponentFindTimer <= 0f) {
				// The fallback applies only when nobody connected: a client that is not joining a
				// lobby, or a server with no client joined.
				if ((!VariableKeeper.Instance.isServer && !isJoiningToALobby) || (VariableKeeper.Instance.isServer && !isClientJoined)) {
					if (!isOnlineGame) {
						isFindingOppenent = false;
						opponentFindTimer = 0f;
						// Only arena 1 falls back to an AI opponent. Random.Range(0, 10) > 3 holds
						// for 4 to 9, so in 6 of 10 AI games the opponent gets the default picture
						// and a nickname or guest name.
						if (playArenaId == 1) {
							VariableKeeper.Instance.isAiGame = true;
							PlayerPrefs.SetInt ("AIGame", 1);
							isWaiting2 = true;
							prizeArea.SetActive (true);
							opponentBetArea.SetActive (true);
							userBetArea.SetActive (true);
							getRandomColors ();
							if (Random.Range (0, 10) > 3) {
								if (currentPic != null) {
									currentPic.SetActive (false);
								}
								defaultPic.SetActive (true);
								getRandomName (true, string.Empty, false);
								pics.pic2 = null;
								PlayerPrefs.SetInt ("OpponentPicId", -1);
								VariableKeeper.Instance.aiPicId = -1;
							} else {
								// In the other case a list picture is forced and the name is
								// derived from the picture's name. The sibling index is stored as
								// the picture id.
								getRandomOppenentPic (true);
                                getRandomName(false, currentPic.name, false);
								pics.pic2 = currentPic.GetComponent<SpriteRenderer> ().sprite;
								PlayerPrefs.SetInt ("OpponentPicId", currentPic.transform.GetSiblingIndex ());
								VariableKeeper.Instance.aiPicId = currentPic.transform.GetSiblingIndex ();
							}
						} else {
                            // Arenas other than 1 end the match instead of offering an AI
                            // opponent.
                            GameFinder.Instance.destroyMatch(false, true);
						}
					}
				}
			}
			// The picture flips whenever the timer passes tempFindTimer. Clearing tempFindTimer
			// makes the next frame set a new mark about 0.075 s lower: starting from 15, the marks
			// run 14.925, then roughly 14.85.
			if (!isLastChange) {
				if (opponentFindTimer <= tempFindTimer) {
					getRandomOppenentPic(false);
					tempFindTimer = 0f;
				}
			} else {
				// getLastPic sets opponentFindTimer to 0.75 s, so this final change runs once,
				// about 0.65 s later, guarded by isLastPicShown.
				if (opponentFindTimer <= 0.1f && !isLastPicShown) {
					// For an offline final pick, > 4 holds for 5 to 9, so half of these opponents
					// get the default picture.
					if (!isOnlineGame) {
						if (Random.Range (0, 10) > 4) {
							if (currentPic != null) {
								currentPic.SetActive (false);
							}
							defaultPic.SetActive (true);
                            getRandomName(true, string.Empty, false);
							pics.pic2 = null;
							PlayerPrefs.SetInt ("OpponentPicId", -1);
							VariableKeeper.Instance.aiPicId = -1;
						} else {
							getRandomOppenentPic (true);
                            getRandomName(false, currentPic.name, false);
							pics.pic2 = currentPic.GetComponent<SpriteRenderer> ().sprite;
							PlayerPrefs.SetInt ("OpponentPicId", currentPic.transform.GetSiblingIndex ());
							VariableKeeper.Instance.aiPicId = currentPic.transform.GetSiblingIndex ();
						}
					} else {
						// For online games the list picture is hidden and this side's name and id
						// go to the other side, through the command call on a client and the RPC
						// call on the server.
						if (currentPic != null && currentPic.activeSelf) {
							currentPic.SetActive (false);
						}
						if (!MenuLobbyManager.Instance.isServer) {
							MenuLobbyManager.Instance.CallCmdSendClientNameAndPic (VariableKeeper.Instance.playerName0, FacebookRelated.Instance.myId);
						}
						if (MenuLobbyManager.Instance.isServer) {
							MenuLobbyManager.Instance.CallRpcSendServerNameAndPic (VariableKeeper.Instance.playerName0, FacebookRelated.Instance.myId);
						}
						defaultPic.SetActive (true);
					}
					SoundManager.Instance.PlaySound (Sound.ChangePic);
					isLastPicShown = true;
				}
			}
		}

		// maxWaitTimer starts at 25 s when the search begins, and getLastPic clears it. On expiry the
		// server destroys its match, while a client records no match and reloads the active scene.
		if (maxWaitTimer > 0f) {
			maxWaitTimer -= Time.deltaTime;
			if (maxWaitTimer <= 0f) {
				maxWaitTimer = 0f;
				if (VariableKeeper.Instance.isServer) {
					GameFinder.Instance.destroyMatch (false, true);
				} else {
					isJoiningToALobby = false;
					VariableKeeper.Instance.currentMatchID = 0;
					VariableKeeper.Instance.noMatchFounded = true;
					UnityEngine.SceneManagement.SceneManager.LoadScene (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name);
				}
			}
		}
	}

	/// <summary>
	/// This is called when an online opponent is found. It shortens the search so the final picture
	/// change and the reveal happen within a second, and stops the 25 s give-up timer.
	/// </summary>
	public void getLastPic()
	{
		maxWaitTimer = 0f;
		isLastChange = true;
		onlineWaitTimer = 0.8f;
		opponentFindTimer = 0.75f;
		isWaiting8 = true;
		isOnlineGame = true;
	}

	/// <summary>
	/// Loads every sprite under the OppenentPics resource folder and wraps each one in an inactive
	/// child of oppenentPicList. picList order therefore follows the load order.
	/// </summary>
	void getOppenentSprites ()
	{
		Sprite[] sprites = Resources.LoadAll<Sprite> ("OppenentPics");
		for (int i = 0; i < sprites.Length; i++) {
			GameObject pic = new GameObject ();
			pic.name = sprites[i].name;
			pic.AddComponent <SpriteRenderer> ();
			pic.GetComponent<SpriteRenderer> ().sprite = sprites [i];
			pic.transform.parent = oppenentPicList;
			// A fixed local position and sorting order 3 put every picture in the same slot,
			// beneath the order-5 particles.
			pic.transform.localPosition = new Vector2 (42.3f, -0.55f);
			pic.GetComponent<SpriteRenderer> ().sortingOrder = 3;
			pic.SetActive (false);
			picList.Add (pic);
		}
	}

	/// <summary>
	/// Hides the current picture and shows either a new list picture or the default one, then plays
	/// the change sound.
	/// </summary>
	void getRandomOppenentPic (bool isNotDefaultPic)
	{
		int randomPic = Random.Range (0, picList.Count);

		// Rerolls so the same list picture never appears on two changes in a row.
		while (randomPic == currentPicId)
			randomPic = Random.Range (0, picList.Count);
		
		if (currentPic != null) {
			currentPic.SetActive (false);
		}

		// Random.Range(0, 10) > 2 holds 7 times in 10. The default picture is replaced whenever it
		// is already showing, so it never stays across two changes, and a true argument skips it
		// entirely. currentPic points at defaultPic in the else branch, so the next call hides it
		// through currentPic.
		if (Random.Range (0, 10) > 2 || defaultPic.activeSelf || isNotDefaultPic) {
			defaultPic.SetActive (false);
			picList [randomPic].SetActive (true);
			currentPicId = randomPic;
			currentPic = picList [currentPicId];
		} else {
			defaultPic.SetActive (true);
			currentPic = defaultPic;
		}
		SoundManager.Instance.PlaySound (Sound.ChangePic);
	}

    /// <summary>
    /// Sets the opponent's displayed name, icon id and possibly a special name, and stores the name
    /// in PlayerPrefs and VariableKeeper.
    /// </summary>
    void getRandomName (bool isNickName, string picName, bool isFirstGame)
	{
        if (!isFirstGame)
        {
            if (isNickName)
            {
                // Only 0 or 1 out of 0 to 9 passes, so 2 in 10 nickname picks come from the list.
                // The guest number comes from Random.Range(1000, 9999), whose integer form
                // excludes the maximum, giving 1000 to 9998.
                if (Random.Range(0, 10) <= 1)
                {
                    oppenentNameText.text = nickNames[Random.Range(0, nickNames.Count)];
                }
                else
                {
                    oppenentNameText.text = "Guest_" + Random.Range(1000, 9999).ToString();
                }
            }
            else
            {
                // If the picture name contains "man", the name is drawn from the male list.
                // Otherwise the picture's own name is shown.
                if (picName.Contains("man"))
                {
                    oppenentNameText.text = maleNames[Random.Range(0, maleNames.Count)];
                }
                else
                {
                    oppenentNameText.text = picName;
                }
            }
        }
        else
        {
            oppenentNameText.text = "JR.Curliger";
        }
        oppenentNameText.gameObject.SetActive(true);
		PlayerPrefs.SetString ("PlayerName1", oppenentNameText.text);
		VariableKeeper.Instance.playerName1 = oppenentNameText.text;
		// The icon id runs from 0 to 14. A special name is taken in 5 of 10 calls from the Text of
		// one of the first five children of specialsScene, and otherwise the previous value is
		// left unchanged.
		VariableKeeper.Instance.opponentIconId = Random.Range (0, 15);
		if (Random.Range (0, 10) > 4) {
			VariableKeeper.Instance.opponentSpecialName = MenuController.Instance.specialsScene.transform.GetChild (Random.Range (0, 5)).FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text;
		}
	}

	/// <summary>
	/// Skips the search and sets up a fixed opponent. It writes picture index 118 and the arena 1
	/// amounts (bet 25, prize 50) straight to PlayerPrefs, then shows loading.
	/// </summary>
	public void getFirstGame ()
	{
		getRandomColors ();
		getRandomName (true, string.Empty, true);
		PlayerPrefs.SetInt ("OpponentPicId", 118);
		VariableKeeper.Instance.aiPicId = 118;
		pics.pic2 = picList [118].GetComponent<SpriteRenderer> ().sprite;
		PlayerPrefs.SetInt ("BetCount", 50);
		PlayerPrefs.SetInt ("ArenaId", 1);
		PlayerPrefs.SetInt ("BetAmount", 25);
		PlayerPrefs.SetInt ("PrizeAmount", 50);
		loading.SetActive (true);
	}

	/// <summary>
	/// Stores a received online name the same way getRandomName does, but sets no icon and no
	/// special name.
	/// </summary>
	public void getOnlineOpponentName (string opponentName)
	{
		Debug.LogError ("Opponent Name: " + opponentName);
		oppenentNameText.text = opponentName;
		oppenentNameText.gameObject.SetActive(true);
		PlayerPrefs.SetString ("PlayerName1", oppenentNameText.text);
		VariableKeeper.Instance.playerName1 = oppenentNameText.text;
	}

	/// <summary>
	/// Picks two different colour ids from 0 to 4. Because ids holds 0 to 4 in order, each index
	/// equals its value, so RemoveAt drops the chosen colour: tempColorId1 = 2 leaves [0, 1, 3, 4]
	/// for the second pick. It also logs the arena id to analytics and Facebook app events.
	/// </summary>
	void getRandomColors ()
	{
		List<int> ids = new List<int> ();
		for (int i = 0; i < 5; i++)
			ids.Add (i);
		tempColorId1 = ids [Random.Range (0, ids.Count)];
		ids.RemoveAt (tempColorId1);
		tempColorId2 = ids [Random.Range (0, ids.Count)];
		player1Colors.GetChild (tempColorId1).gameObject.SetActive (true);
		player2Colors.GetChild (tempColorId2).gameObject.SetActive (true);
		player1BackRenderer.enabled = false;
		player2BackRenderer.enabled = false;
		userColorNameText.text = player1Colors.GetChild (tempColorId1).name;
		userColorNameText.gameObject.SetActive (true);
		opponentColorNameText.text = player2Colors.GetChild (tempColorId2).name;
		opponentColorNameText.gameObject.SetActive (true);
		PlayerPrefs.SetInt ("Team0Color", tempColorId1);
		PlayerPrefs.SetInt ("Team1Color", tempColorId2);
		VariableKeeper.Instance.teamColorId1 = tempColorId1;
		VariableKeeper.Instance.teamColorId2 = tempColorId2;
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("PlayingArena" + playArenaId);
		Facebook.Unity.FB.LogAppEvent ("PlayingArena" + playArenaId);
	}

	/// <summary>
	/// Shows color1 for the user and color2 for the opponent. A client stores the pair swapped, and
	/// the non-server branches of getFinishColors and removeFinishScene swap it back. Trace for a
	/// client: color1 = 3 and color2 = 1 store teamColorId1 = 1, and getFinishColors then shows
	/// player1 as teamColorId2, which is 3.
	/// </summary>
	public void getOnlineColors (int color1, int color2, bool isClient)
	{
		tempColorId1 = color1;
		tempColorId2 = color2;
		player1Colors.GetChild (tempColorId1).gameObject.SetActive (true);
		player2Colors.GetChild (tempColorId2).gameObject.SetActive (true);
		player1BackRenderer.enabled = false;
		player2BackRenderer.enabled = false;
		userColorNameText.text = player1Colors.GetChild (tempColorId1).name;
		userColorNameText.gameObject.SetActive (true);
		opponentColorNameText.text = player2Colors.GetChild (tempColorId2).name;
		opponentColorNameText.gameObject.SetActive (true);
		if (!isClient) {
			PlayerPrefs.SetInt ("Team0Color", tempColorId1);
			PlayerPrefs.SetInt ("Team1Color", tempColorId2);
			VariableKeeper.Instance.teamColorId1 = tempColorId1;
			VariableKeeper.Instance.teamColorId2 = tempColorId2;
		} else {
			PlayerPrefs.SetInt ("Team0Color", tempColorId2);
			PlayerPrefs.SetInt ("Team1Color", tempColorId1);
			VariableKeeper.Instance.teamColorId1 = tempColorId2;
			VariableKeeper.Instance.teamColorId2 = tempColorId1;
		}
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("PlayingLeague" + playArenaId);
    }

	/// <summary>
	/// Reactivates the stored colour children for the result screen. The server/client mapping
	/// keeps each side's colour on the same side as during the search.
	/// </summary>
	void getFinishColors ()
	{
		if (MenuLobbyManager.Instance.isServer) {
			player1Colors.GetChild (VariableKeeper.Instance.teamColorId1).gameObject.SetActive (true);
			player2Colors.GetChild (VariableKeeper.Instance.teamColorId2).gameObject.SetActive (true);
		} else {
			player1Colors.GetChild (VariableKeeper.Instance.teamColorId2).gameObject.SetActive (true);
			player2Colors.GetChild (VariableKeeper.Instance.teamColorId1).gameObject.SetActive (true);
		}
		player1BackRenderer.enabled = false;
		player2BackRenderer.enabled = false;
	}

	/// <summary>
	/// Splitting on both CR and LF with RemoveEmptyEntries handles either line ending without
	/// producing blank names.
	/// </summary>
	void LoadNickNames ()
	{
		TextAsset fullText = Resources.Load<TextAsset> ("nickNames");
		string[] lines = fullText.text.Split(new[] { '\r', '\n' },System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < lines.Length; i++) {
			nickNames.Add (lines [i]);
		}
	}

	void LoadMaleNames ()
	{
		TextAsset fullText = Resources.Load<TextAsset> ("maleNames");
		string[] lines = fullText.text.Split(new[] { '\r', '\n' },System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < lines.Length; i++) {
			maleNames.Add (lines [i]);
		}
	}

	/// <summary>
	/// Any id other than 1 to 4 returns 4500, the arena 5 bet.
	/// </summary>
	public int getArenaCost (int arenaId)
	{
		if (arenaId == 1) {
			return 25;
		} else if (arenaId == 2) {
			return 100;
		} else if (arenaId == 3) {
			return 500;
		} else if(arenaId == 4){
			return 2500;
		} else {
			return 4500;
		}
	}

	/// <summary>
	/// Prepares the search screen for an arena. It sets the bet and prize, shows the arena's cup,
	/// fills the bet texts and saves the arena values to PlayerPrefs.
	/// </summary>
	public void getScene (int arenaId)
	{
		// If the result screen was shown earlier, its position and objects are restored first.
		if (opponentFinderScene.localPosition != defaultPosition && defaultPosition != Vector3.zero) {
			opponentFinderScene.localPosition = defaultPosition;
			removeFinishScene ();
		}
		// Each prize is double the bet, except arena 5, where a 4500 bet pays 10000. Ids outside 1
		// to 5 keep the previous amounts.
		if (arenaId == 1) {
			betAmount = 25;
			prizeAmount = 50;
		} else if (arenaId == 2) {
			betAmount = 100;
			prizeAmount = 200;
		} else if (arenaId == 3) {
			betAmount = 500;
			prizeAmount = 1000;
		} else if(arenaId == 4){
			betAmount = 2500;
			prizeAmount = 5000;
		} else if (arenaId == 5) {
			betAmount = 4500;
			prizeAmount = 10000;
		}
		for (int i = 0; i < cups.childCount - 1; i++) {
			cups.GetChild (i).gameObject.SetActive (false);
		}
		// Cup children are zero-based, so arena 1 shows child 0.
		cups.GetChild (arenaId - 1).gameObject.SetActive (true);
		opponentCoinText.text = betAmount.ToString ();
		userCoinText.text = betAmount.ToString ();
		// For example, arena 3 with a bet of 500 moves 20 per step, and coinCounter runs 25 steps
		// to empty it.
		coinChangeAmount = betAmount / 25;
		tempBetAmount = betAmount;
		// The BetCount key holds the prize amount, not the bet.
		PlayerPrefs.SetInt ("BetCount", prizeAmount);
		PlayerPrefs.SetInt ("ArenaId", arenaId);
		PlayerPrefs.SetInt ("BetAmount", betAmount);
		PlayerPrefs.SetInt ("PrizeAmount", prizeAmount);
		playArenaId = arenaId;
	}

	/// <summary>
	/// Shows the result screen for winner 0 (the user), 1 (the opponent) or any other value (a
	/// draw). It resets the coin texts to zero, and the isWaiting4 phase then pays out the pot.
	/// </summary>
	public void getFinishScene (int winner)
	{
		MenuController.Instance.firtScene.SetActive (false);
		defaultPosition = opponentFinderScene.localPosition;
		if (PlayerPrefs.GetInt ("ArenaId") == 1) {
			betAmount = 25;
			prizeAmount = 50;
		} else if (PlayerPrefs.GetInt ("ArenaId") == 2) {
			betAmount = 100;
			prizeAmount = 200;
		} else if (PlayerPrefs.GetInt ("ArenaId") == 3) {
			betAmount = 500;
			prizeAmount = 1000;
		} else if (PlayerPrefs.GetInt ("ArenaId") == 4) {
			betAmount = 2500;
			prizeAmount = 5000;
		} else if (PlayerPrefs.GetInt ("ArenaId") == 5) {
			betAmount = 4500;
			prizeAmount = 10000;
		}
		PlayerPrefs.SetInt ("BetAmount", betAmount);
		PlayerPrefs.SetInt ("PrizeAmount", prizeAmount);
		for (int i = 0; i < cups.childCount - 1; i++) {
			cups.GetChild (i).gameObject.SetActive (false);
		}
		cups.GetChild (PlayerPrefs.GetInt ("ArenaId") - 1).gameObject.SetActive (true);
		opponentCoinText.text = "0";
		userCoinText.text = "0";
		// Arena 1 win: 50 / 25 = 2 per step to the winner. Arena 1 draw: 1 per step to each side,
		// while the pot drops by 2.
		if (winner != 2) {
			coinChangeAmount = prizeAmount / 25;
		} else {
			coinChangeAmount = betAmount / 25;
		}
		tempPrizeAmount = prizeAmount;
		prizeText.text = tempPrizeAmount.ToString ();
		tempBetAmount = 0;
		userCoinText.text = tempBetAmount.ToString ();
		opponentCoinText.text = tempBetAmount.ToString ();
		// The opponent name moves from VariableKeeper to the text and is then cleared.
		oppenentNameText.text = VariableKeeper.Instance.playerName1;
		VariableKeeper.Instance.playerName1 = string.Empty;
		activateWinner (winner);
		isWaiting4 = true;
		// Moving the scene to zero shows it, and defaultPosition later restores it.
		opponentFinderScene.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Shows the bet areas and the winner marker, records which text and particle the payout
	/// animates, or flags a draw. It then shows the opponent picture and the colours.
	/// </summary>
	void activateWinner (int winnerId)
	{
		oppenentNameText.gameObject.SetActive (true);
		prizeArea.SetActive (true);
		opponentBetArea.SetActive (true);
		userBetArea.SetActive (true);
		if (winnerId == 0) {
			winnerText = userCoinText;
			winnerParticle = userWinParticle;
			userWinner.SetActive (true);
		} else if (winnerId == 1) {
			winnerText = opponentCoinText;
			winnerParticle = opponentWinParticle;
			opponentWinner.SetActive (true);
		} else {
			isDraw = true;
		}
		// An AI game that used a list picture shows that picture again. Otherwise all list
		// pictures are hidden, and the default picture appears when no opponent sprite is set.
		if (VariableKeeper.Instance.aiPicId != -1 && VariableKeeper.Instance.isAiGame) {
			picList [VariableKeeper.Instance.aiPicId].SetActive (true);
		} else {
			for (int i = 0; i < picList.Count; i++) {
				if (picList [i].activeSelf) {
					picList [i].SetActive (false);
				}
			}
			if (pics.pic2 == null) {
				defaultPic.SetActive (true);
			}
		}
		getFinishColors ();
	}

	/// <summary>
	/// Undoes activateWinner and getFinishColors, using the same server/client colour mapping, and
	/// re-enables the back renderers.
	/// </summary>
	public void removeFinishScene ()
	{
		opponentFinderScene.localPosition = defaultPosition;
		oppenentNameText.gameObject.SetActive (false);
		opponentWinner.SetActive (false);
		userWinner.SetActive (false);
		prizeArea.SetActive (false);
		opponentBetArea.SetActive (false);
		userBetArea.SetActive (false);
		if (MenuLobbyManager.Instance.isServer) {
			player1Colors.GetChild (VariableKeeper.Instance.teamColorId1).gameObject.SetActive (false);
			player2Colors.GetChild (VariableKeeper.Instance.teamColorId2).gameObject.SetActive (false);
		} else {
			player1Colors.GetChild (VariableKeeper.Instance.teamColorId2).gameObject.SetActive (false);
			player2Colors.GetChild (VariableKeeper.Instance.teamColorId1).gameObject.SetActive (false);
		}
		player1BackRenderer.enabled = true;
		player2BackRenderer.enabled = true;
		// An aiPicId of -1 means the default picture was used.
		if (VariableKeeper.Instance.aiPicId != -1) {
			picList [VariableKeeper.Instance.aiPicId].SetActive (false);
		} else {
			defaultPic.SetActive (false);
		}
	}

	/// <summary>
	/// Cancels the automatic return to the menu, hides the back button and starts waiting for the
	/// randomly chosen answer. The 2 s set here is how long the isWaiting6 phase shows the answer.
	/// </summary>
	public void replayRequest ()
	{
		isWaiting5 = false;
		replayText.gameObject.SetActive (true);
		replayArea.transform.FindChild ("finishBackButton").gameObject.SetActive (false);
		isReplaying = true;
		waitTimer = 2f;
	}

	/// <summary>
	/// Restores the menu and this screen's resting state. AI games and server disconnects go
	/// straight to MoveOrtaAlan(1), while other matches call destroyMatch(false, false).
	/// </summary>
	public void returnToMenu ()
	{
		opponentFinderScene.localPosition = defaultPosition;
		removeFinishScene ();
		MenuController.Instance.firtScene.SetActive (true);
		MenuController.Instance.touchesActive = true;
		opponentFindTimer = 15f;
		isWaiting5 = false;
		waitTimer = 0.5f;
		replayArea.SetActive (false);
		VariableKeeper.Instance.aiPicId = -1;
		if (VariableKeeper.Instance.isAiGame || VariableKeeper.Instance.isServerDisconnected) {
			MenuController.Instance.MoveOrtaAlan (1);
			VariableKeeper.Instance.isServerDisconnected = false;
		} else {
			GameFinder.Instance.destroyMatch (false, false);
		}
		// A non-server additionally moves back after 4 s, through isWaitingForMatchToDestroy.
		if (!VariableKeeper.Instance.isServer) {
			isWaitingForMatchToDestroy = true;
			destroyWaitTimer = 4f;
		}
	}

	/// <summary>
	/// Fills the pot while draining both bets. Arena 1: +2 to the pot and -1 per side per step, so
	/// 25 steps take 0 to 50 and 25 to 0. Arena 5 adds a fixed 400 per step, so 25 steps reach
	/// 10000, while each side loses 180 per step.
	/// </summary>
	IEnumerator coinCounter ()
	{
		while (tempPrizeAmount < prizeAmount) {
			if (PlayerPrefs.GetInt ("ArenaId") != 5) {
				tempPrizeAmount += coinChangeAmount * 2;
			} else {
				tempPrizeAmount += 400;
			}
			prizeText.text = tempPrizeAmount.ToString ();
			tempBetAmount -= coinChangeAmount;
			userCoinText.text = tempBetAmount.ToString ();
			opponentCoinText.text = tempBetAmount.ToString ();
			yield return new WaitForSeconds (coinWaitTimer);
		}
		// Each yield return of an assignment sets the value and then yields it, and Unity waits
		// one frame for such a value. The last one starts the isWaiting3 phase.
		yield return coinParticle.enableEmission = false;
		yield return coinParticle2.enableEmission = false;
		yield return isWaiting3 = true;
	}

	/// <summary>
	/// Pays the whole pot to the winner's text. Arena 1: 2 per step, so 50 reaches 0 after 25
	/// steps.
	/// </summary>
	IEnumerator finishCoinCounter ()
	{
		while (tempPrizeAmount > 0) {
			tempPrizeAmount -= coinChangeAmount;
			prizeText.text = tempPrizeAmount.ToString ();
			tempBetAmount += coinChangeAmount;
			winnerText.text = tempBetAmount.ToString ();
			yield return new WaitForSeconds (coinWaitTimer);
		}
		yield return winnerParticle.enableEmission = false;
		// Shows the replay choice, and isWaiting5 starts its 2 s countdown back to the menu.
		replayArea.SetActive (true);
		yield return isWaiting5 = true;
	}

	/// <summary>
	/// Splits the pot on a draw. The pot drops by twice the step, or by 400 in arena 5, while each
	/// side gains one step, so both sides end at their bet.
	/// </summary>
	IEnumerator finishDrawCoinCounter ()
	{
		while (tempPrizeAmount > 0) {
			if (PlayerPrefs.GetInt ("ArenaId") != 5) {
				tempPrizeAmount -= coinChangeAmount * 2;
			} else {
				tempPrizeAmount -= 400;
			}
			prizeText.text = tempPrizeAmount.ToString ();
			tempBetAmount += coinChangeAmount;
			userCoinText.text = tempBetAmount.ToString ();
			opponentCoinText.text = tempBetAmount.ToString ();
			yield return new WaitForSeconds (coinWaitTimer);
		}
		yield return userWinParticle.enableEmission = false;
		yield return opponentWinParticle.enableEmission = false;
		replayArea.SetActive (true);
		yield return isWaiting5 = true;
	}
}
