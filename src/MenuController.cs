/*
 * Runs the menu scene. Awake fits the layout to the screen's aspect ratio, seeds first-run coins
 * and a guest name in PlayerPrefs, and copies the name into VariableKeeper and the FacebookRelated
 * profile texts. Start restores the volume sliders and decides whether the scene is the plain main
 * menu or a return from matchmaking or a match. Update raycasts the pointer each frame: while it
 * is held, buttons get a pressed look and the volume handles can be dragged through SetBar; on
 * release, the action is chosen by the hit collider's name. MoveOrtaAlan slides a three-panel
 * strip and records menuIndex, and timers in Update hide warnings raised by getWarningText.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Events;
using GameAnalyticsSDK;

public class MenuController : MonoBehaviour
{

	/// <summary>
	/// World-space x limits of the volume handles. SetBar clamps the touch x into a pair of limits
	/// and maps it to a 0..1 volume, and InitializeSounds maps the volume back to x.
	/// </summary>
	private const float SOUND_IMLEC_MAX_X = 5.3f;
	private const float SOUND_IMLEC_MIN_X = 3.6f;
	private const float MUSIC_IMLEC_MAX_X = 7.75f;
	private const float MUSIC_IMLEC_MIN_X = 6.05f;

	/// <summary>
	/// Cached singleton returned by Instance.
	/// </summary>
	private static MenuController myInstance = null;

	public static MenuController Instance
	{
		get
		{
			// The getter first looks for an existing component in the scene and otherwise creates
			// a new GameObject carrying one, so callers get a component either way.
			if (myInstance == null)
			{
				myInstance = FindObjectOfType(typeof(MenuController)) as MenuController;
			}
			if (myInstance == null)
			{
				GameObject gameObject = new GameObject("MenuController");
				myInstance = gameObject.AddComponent(typeof(MenuController)) as MenuController;
			}
			return myInstance;
		}
	}

	private Ray ray;
	private RaycastHit2D rayHit;

	public Transform optionsButton;
	public Transform freeCoinButton;
	public Transform shopButton;
	public Transform profilePicArea;
	public Transform quavitraLogo;
	public Transform ortaAlan;
	public Transform soundImlec;
	public Transform musicImlec;
	public Transform sesBars;
	public Transform oppenentPicList;
	public Transform[] colorLists;
	public Transform[] colorImlecs;

	/// <summary>
	/// True while the volume bar panel is raised; it also keeps the options button in its
	/// highlighted state.
	/// </summary>
	private bool optionsMenu = false;
	/// <summary>
	/// soundTouching and musicTouching mark an active drag on one bar. While either is set, new
	/// presses are ignored and only that bar's handle keeps updating; both are cleared on release.
	/// </summary>
	private bool soundTouching = false;
	private bool musicTouching = false;
	private bool isWarningRemoving = false;
	public bool uiOpened = false;

	public bool isFirstGame = false;
	public bool isBackButtonEnabling = false;

	private bool continueButtonAvailable = true;

	private float warningRemoveTimer = 0;
	private float backButtonTimer = 0;

	/// <summary>
	/// Set to false once an arena search starts, which stops all pointer handling in Update.
	/// </summary>
	public bool touchesActive = true;

	private Renderer optionsButtonHover;

	public GameObject loadingText;
	public GameObject firtScene;
	public GameObject shopScene;
	public GameObject uiCamera;
	public GameObject specialsScene;

	/// <summary>
	/// The button last shown in its pressed state, so it can be reverted when the pointer leaves
	/// it.
	/// </summary>
	private GameObject touchingObject;

	/// <summary>
	/// Current panel (0, 1 or 2) as set by MoveOrtaAlan; the back button moves to menuIndex - 1.
	/// </summary>
	private int menuIndex;

	public tk2dTextMesh playa1Name;
	public tk2dTextMesh playa2Name;
	public tk2dTextMesh guestNameText;
	public tk2dTextMesh coinText;
	public tk2dTextMesh warningText;

	public tk2dSprite soundBar;
	public tk2dSprite musicBar;
	public tk2dSprite background;

	public BoxCollider2D backButtonCollider;

	/// <summary>
	/// Selected colour index per team, indexed by team number 0 or 1. SetColor refuses to give both
	/// teams the same index.
	/// </summary>
	public int [] teamColorIndexes = { 0, 2 };

	/// <summary>
	/// Becomes non-null when the name box is tapped; from then on Update copies its text every
	/// frame.
	/// </summary>
	TouchScreenKeyboard keyboard;

	void Awake()
	{
		// The hover sprite is child 0 of the options button. OptionsMenu enables either it or the
		// parent renderer, never both.
		optionsButtonHover = optionsButton.GetChild(0).GetComponent<Renderer>();

		// The layout is adjusted before anything else reads positions.
		EkraniDuzenle();

		DOTween.Init();
		// A missing key reads as 0, so this runs once on first launch, granting 200 coins and
		// reporting them as an analytics resource source.
		if (PlayerPrefs.GetInt("FirstLoad") == 0)
		{
			PlayerPrefs.SetInt("FirstLoad", 1);
			PlayerPrefs.SetInt("Coin", 200);
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins", 200, "FirstSetup", "CoinInGame");
		}

        // A negative stored balance is reset to 0 before it is displayed.
        if(PlayerPrefs.GetInt("Coin") < 0)
        {
            PlayerPrefs.SetInt("Coin", 0);
        }

        coinText.text = PlayerPrefs.GetInt("Coin").ToString();

		// With no saved name, a guest name is generated. Int Random.Range excludes its maximum, so
		// the number falls in 1000..9998, giving a name such as "Guest_4821".
		if (PlayerPrefs.GetString("PlayerName0") == string.Empty)
		{
			guestNameText.text = "Guest_" + UnityEngine.Random.Range(1000, 9999);
			PlayerPrefs.SetString("PlayerName0", guestNameText.text);
			VariableKeeper.Instance.playerName0 = guestNameText.text;

			// Names longer than 20 characters are shown as their first 19 characters plus ".", so
			// a 25-character name displays as 20 characters. A name of exactly 20 characters is
			// shown in full.
			if (VariableKeeper.Instance.playerName0.Length > 20)
			{
				FacebookRelated.Instance.profileText.text = VariableKeeper.Instance.playerName0.Substring(0, 19) + ".";
                FacebookRelated.Instance.profileText2.text = VariableKeeper.Instance.playerName0.Substring(0, 19) + ".";
			} else
			{
				FacebookRelated.Instance.profileText.text = VariableKeeper.Instance.playerName0;
                FacebookRelated.Instance.profileText2.text = VariableKeeper.Instance.playerName0;
			}
		}
		else
		{
			VariableKeeper.Instance.playerName0 = PlayerPrefs.GetString("PlayerName0");
			guestNameText.text = VariableKeeper.Instance.playerName0;

			if (VariableKeeper.Instance.playerName0.Length > 20)
			{
				FacebookRelated.Instance.profileText.text = VariableKeeper.Instance.playerName0.Substring(0, 19) + ".";
				FacebookRelated.Instance.profileText2.text = VariableKeeper.Instance.playerName0.Substring(0, 19) + ".";
			}
			else
			{
				FacebookRelated.Instance.profileText.text = VariableKeeper.Instance.playerName0;
				FacebookRelated.Instance.profileText2.text = VariableKeeper.Instance.playerName0;
			}
		}

		// When the login flag is 0 or absent, both profile texts are set from the local name using
		// the same 20-character rule.
		if(PlayerPrefs.GetInt("FacebookLogedIn", 0) == 0)
		{
			if (VariableKeeper.Instance.playerName0.Length > 20)
			{
				FacebookRelated.Instance.profileText.text = VariableKeeper.Instance.playerName0.Substring(0, 19) + ".";
				FacebookRelated.Instance.profileText2.text = VariableKeeper.Instance.playerName0.Substring(0, 19) + ".";
			}
			else
			{
				FacebookRelated.Instance.profileText.text = VariableKeeper.Instance.playerName0;
				FacebookRelated.Instance.profileText2.text = VariableKeeper.Instance.playerName0;
			}
		}

        // "Old" defaults to 2 only when the key is missing, so the random 0-or-1 split is drawn
        // once and persisted. Random.Range(0, 2) yields only 0 or 1.
        if(PlayerPrefs.GetInt("Old", 2) == 2)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                PlayerPrefs.SetInt("Old", 1);
            }
            else
            {
                PlayerPrefs.SetInt("Old", 0);
            }
        }

        // The stored group picks the analytics custom dimension: 1 gives "TurnMode", and any other
        // value gives "50Mode".
        if(PlayerPrefs.GetInt("Old") == 1)
        {
            GameAnalytics.SetCustomDimension01("TurnMode");
        }
        else
        {
            GameAnalytics.SetCustomDimension01("50Mode");
        }

		// -1 means no icon is saved.
		VariableKeeper.Instance.currentIconId = PlayerPrefs.GetInt("CurrentIconId", -1);
		// A saved special id is used as a child index of specialsScene, and the label of that
		// child's "Text" object becomes the name. An id of -1 leaves the name empty.
		if (PlayerPrefs.GetInt("CurrentSpecialId", -1) != -1)
		{
			VariableKeeper.Instance.currentSpecialName = specialsScene.transform.GetChild(PlayerPrefs.GetInt("CurrentSpecialId")).FindChild("Text").GetComponent<UnityEngine.UI.Text>().text;
		}
		else
		{
			VariableKeeper.Instance.currentSpecialName = string.Empty;
		}
	}

	void Start()
	{
		// Keeps the screen from dimming while the menu is open.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Slider positions and volumes come from the saved values before any sound plays.
		InitializeSounds();

		// Any of these four flags means the scene was reached from a match or from matchmaking, so
		// the top-row buttons are hidden.
		if (VariableKeeper.Instance.isShowingFinishScene || VariableKeeper.Instance.isEnteringAIMatch || VariableKeeper.Instance.isMatchFinished || VariableKeeper.Instance.noMatchFounded)
		{
			GameAnalytics.NewDesignEvent("ArenaSceneOpened");

			optionsButton.gameObject.SetActive(false);
			shopButton.gameObject.SetActive(false);
			quavitraLogo.gameObject.SetActive(false);

			if (VariableKeeper.Instance.isShowingFinishScene)
			{
				// On the server or in an AI game, winnerId is passed through unchanged. On a
				// client, 0 and 1 are swapped and 2 is kept, so the finish screen is seen from the
				// local side. For example, a client with winnerId 1 passes 0.
				if (MenuLobbyManager.Instance.isServer || VariableKeeper.Instance.isAiGame)
				{
					OppenentFinder.Instance.getFinishScene(VariableKeeper.Instance.winnerId);
				}
				else
				{
					if (VariableKeeper.Instance.winnerId != 2)
					{
						if (VariableKeeper.Instance.winnerId == 1)
						{
							VariableKeeper.Instance.winnerId = 0;
						}
						else
						{
							VariableKeeper.Instance.winnerId = 1;
						}
					}
					OppenentFinder.Instance.getFinishScene(VariableKeeper.Instance.winnerId);
				}

				// The flag is cleared so that reloading the menu does not show the finish screen
				// again.
				VariableKeeper.Instance.isShowingFinishScene = false;
				PlayerPrefs.SetInt("EndResult", -1);

				// A pending message is shown for 3 seconds with a background and then cleared so
				// it appears only once.
				if(VariableKeeper.Instance.message != string.Empty)
				{
					getWarningText(VariableKeeper.Instance.message, new Vector3(0f, 1.36f, 0f), 0.4f, 3f, true);
					VariableKeeper.Instance.message = string.Empty;
				}
			}

			// Starts loading the AI game scene asynchronously and clears the flag first, so the
			// load is not repeated.
			if (VariableKeeper.Instance.isEnteringAIMatch)
			{
				VariableKeeper.Instance.isEnteringAIMatch = false;
				SceneManager.LoadSceneAsync("GameSceneWithAI");
			}

			// After a finished match or a failed search, the menu returns to panel 1.
			if (VariableKeeper.Instance.isMatchFinished || VariableKeeper.Instance.noMatchFounded)
			{
				GameAnalytics.NewDesignEvent("ArenaSceneOpened");

				MoveOrtaAlan(1);

				if (VariableKeeper.Instance.noMatchFounded)
				{
					getWarningText ("No Match Found", new Vector3 (0f, -0.7f, 0f), 0.6f, 2f, true);
					GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "MatchStartedSuccessfully", 1, "OnlineMatchStarted", "OpponentNotFound");
					VariableKeeper.Instance.noMatchFounded = false;
				} else 
				{
					VariableKeeper.Instance.isMatchFinished = false;

					// An ad is shown unless NoAds is "Closed"; a missing key reads as "Open".
					if(PlayerPrefs.GetString("NoAds", "Open") != "Closed")
					{
						adController.Instance.showAd();
					}
				}
			}
		} else
		{
			GameAnalytics.NewDesignEvent("MainMenuSceneOpened");
		}

		// The rewarded ad is fetched on each Start, and Update bases the free-coin button's
		// visibility on its availability.
		adController.Instance.fetchIncentivizedAd ();
    }
    
	void Update()
	{
		// All pointer handling pauses while a UI overlay such as the shop is open, or after an
		// arena search has started.
		if (!uiOpened && touchesActive)
		{

			// GetMouseButton is true on every held frame. Because the release branch is an
			// else-if, it runs only on the frame the button is let go.
			if (Input.GetMouseButton(0))
			{
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				rayHit = Physics2D.Raycast(ray.origin, ray.direction);

				// A new target is handled only when no volume drag is in progress.
				if (rayHit.collider != null && !soundTouching && !musicTouching)
				{
					// When the pointer moves onto a different collider, the previous button gets
					// its normal look back. This is skipped while the options menu is open so the
					// options button stays highlighted.
					if (touchingObject != null && touchingObject != rayHit.collider.gameObject && touchingObject.GetComponent<Renderer>() != null && !optionsMenu)
					{
						touchingObject.GetComponent<Renderer>().enabled = true;
						touchingObject.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
					}

					// && binds tighter than ||, so any collider tagged "Button" matches, while the
					// one named "optionsButton" matches only when the options menu is closed.
					if (rayHit.collider.CompareTag("Button") || rayHit.collider.name == "optionsButton" && !optionsMenu)
					{
						rayHit.collider.transform.GetChild(0).GetComponent<Renderer>().enabled = true;
						rayHit.collider.GetComponent<Renderer>().enabled = false;

						touchingObject = rayHit.collider.gameObject;
					}
					else if (rayHit.collider.name == "soundImlec")
					{
						SetBar("Sound");
						soundTouching = true;
						musicTouching = false;
					}
					else if (rayHit.collider.name == "musicImlec")
					{
						SetBar("Music");
						musicTouching = true;
						soundTouching = false;
					}
					else if (rayHit.collider.name == "soundBar")
					{
						SetBar("Sound");
						soundTouching = true;
						musicTouching = false;
					}
					else if (rayHit.collider.name == "musicBar")
					{
						SetBar("Music");
						musicTouching = true;
						soundTouching = false;
					}

				}
				else if (rayHit.collider != null)
				{
					if (rayHit.collider.name == "soundImlec" && soundTouching)
					{
						SetBar("Sound");
						soundTouching = true;
						musicTouching = false;
					}
					else if (rayHit.collider.name == "musicImlec" && musicTouching)
					{
						SetBar("Music");
						musicTouching = true;
						soundTouching = false;
					}
				}
				else
				{
					// When the ray hits nothing, the pressed button is reverted, unless it is the
					// options button while the options menu is open.
					if (touchingObject != null && touchingObject.transform.GetChild(0).GetComponent<Renderer>() != null)
					{
						if (!(optionsMenu && touchingObject.name == "optionsButton"))
						{
							touchingObject.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
							touchingObject.GetComponent<Renderer>().enabled = true;
						}
					}

				}
			}
			else if (Input.GetMouseButtonUp(0))
			{
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				rayHit = Physics2D.Raycast(ray.origin, ray.direction);

				// On release, the button's pressed look is cleared, then the action is chosen by
				// collider name.
				if (rayHit.collider != null)
				{
					if (rayHit.collider.CompareTag("Button") || rayHit.collider.name == "optionsButton" && !optionsMenu)
					{
						rayHit.collider.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
						rayHit.collider.GetComponent<Renderer>().enabled = true;
					}

					if (rayHit.collider.name == "backButton")
					{
						SoundManager.Instance.PlaySound(Sound.MenuSlideOut);
						// From panel 0 this passes -1, which MoveOrtaAlan ignores.
						MoveOrtaAlan(menuIndex - 1);
					}
                    else if (rayHit.collider.name == "playButton")
                    {
                        SoundManager.Instance.PlaySound(Sound.Button);

                        loadingText.SetActive(true);
					}
					else if (rayHit.collider.name == "startButtonAI")
					{
						// Stores the AI flag in PlayerPrefs and labels the opponent before sliding
						// to panel 2.
						PlayerPrefs.SetInt("AIGame", 1);
						playa2Name.text = "Computer";
						SoundManager.Instance.PlaySound(Sound.MenuSlideIn);
						MoveOrtaAlan(2);
					}
					else if (rayHit.collider.name == "startButtonPlayer")
					{
                        SoundManager.Instance.PlaySound(Sound.Button);				
                        
                        PlayerPrefs.SetInt("AIGame", 0);
						playa2Name.text = "Player 2";
						SoundManager.Instance.PlaySound(Sound.MenuSlideIn);
						MoveOrtaAlan(2);
					}
					else if (rayHit.collider.name == "optionsButton")
					{
						SoundManager.Instance.PlaySound(Sound.Button);
						OptionsMenu();

						GameAnalytics.NewDesignEvent("SettingsButtonClicked");
						Facebook.Unity.FB.LogAppEvent("SettingsButtonClicked");
					}
					else if (rayHit.collider.name == "shopButton")
					{
						SoundManager.Instance.PlaySound(Sound.Button);
						// Opening the shop sets uiOpened, which stops this pointer handling, and
						// disables the back button's collider.
						uiOpened = true;
						backButtonCollider.enabled = false;
						shopScene.SetActive(true);
						uiCamera.SetActive(true);

						GameAnalytics.NewDesignEvent("ShopButtonClicked");
						Facebook.Unity.FB.LogAppEvent("ShopButtonClicked");
					}
					else if (rayHit.collider.name == "getCoinButton")
					{
						SoundManager.Instance.PlaySound(Sound.Button);
						shopScene.SetActive(true);
					}
					else if (rayHit.collider.name == "CloseShop")
					{
						SoundManager.Instance.PlaySound(Sound.Button);
						shopScene.SetActive(false);

						// Closing the shop also hides any warning text that is still visible.
						if(warningText.gameObject.activeSelf)
						{
							warningText.gameObject.SetActive(false);
						}
					}
					else if (rayHit.collider.name == "quavitraLogo")
					{
						SoundManager.Instance.PlaySound(Sound.Button);
						Application.OpenURL("http://games.example/");
					}
					else if (rayHit.collider.name == "soundImlec")
					{
						SoundManager.Instance.PlaySound(Sound.Button);
					}
					else if (rayHit.collider.name == "musicImlec")
					{
						SoundManager.Instance.PlaySound(Sound.Button);
					}
					else if (rayHit.collider.name == "soundBar")
					{
						SoundManager.Instance.PlaySound(Sound.Button);
					}
					else if (rayHit.collider.name == "musicBar")
					{
						SoundManager.Instance.PlaySound(Sound.Button);
					}
					else if (rayHit.collider.name == "facebookLoginButton")
					{
						SoundManager.Instance.PlaySound(Sound.Button);
						FacebookRelated.Instance.FacebookLogin();

						GameAnalytics.NewDesignEvent("FacebookLoginButtonClicked");
						Facebook.Unity.FB.LogAppEvent("FacebookLoginButtonClicked");
					}
					else if (rayHit.collider.name == "playAsGuestButton")
                    {
                        SoundManager.Instance.PlaySound(Sound.Button);
                        SoundManager.Instance.PlaySound(Sound.MenuSlideIn);

						// The first tap of either play control on a fresh install marks FirstGame
						// and hands off to OppenentFinder.getFirstGame. Later taps slide to panel
						// 1.
						if(PlayerPrefs.GetInt("FirstGame") == 0)
						{
							PlayerPrefs.SetInt("FirstGame", 1);
							isFirstGame = true;
							OppenentFinder.Instance.getFirstGame();
						}
						else
                        {
                            MoveOrtaAlan(1);

							GameAnalytics.NewDesignEvent("PlayedAsGuestButtonClicked");
							Facebook.Unity.FB.LogAppEvent("PlayedAsGuestButtonClicked");
                        }
					}
					else if (rayHit.collider.name == "play")
					{
                        SoundManager.Instance.PlaySound(Sound.Button);
                        SoundManager.Instance.PlaySound(Sound.MenuSlideIn);

						if (PlayerPrefs.GetInt("FirstGame") == 0)
						{
							PlayerPrefs.SetInt("FirstGame", 1);
							isFirstGame = true;
							OppenentFinder.Instance.getFirstGame();
						}
						else
						{
							MoveOrtaAlan(1);
						}
					}
					else if (rayHit.collider.name == "textBox")
                    {
                        // Opens the on-screen keyboard seeded with the current name. Update then
                        // copies and saves its text on every frame.
                        keyboard = TouchScreenKeyboard.Open(guestNameText.text);

						GameAnalytics.NewDesignEvent("GuestNameChanged");
						Facebook.Unity.FB.LogAppEvent("GuestNameChanged");
					}
					else if (rayHit.collider.name.Contains("arena"))
					{
						if (Application.internetReachability != NetworkReachability.NotReachable)
						{
							SoundManager.Instance.PlaySound(Sound.Button);
							// If the arena is affordable, the menu slides to panel 2, the search
							// starts with the collider's full name, and all touches stop.
							if (OppenentFinder.Instance.getArenaCost(int.Parse(rayHit.collider.name.Remove(0, 5))) <= PlayerPrefs.GetInt("Coin"))
							{
								OppenentFinder.Instance.getScene(int.Parse(rayHit.collider.name.Remove(0, 5)));

								SoundManager.Instance.PlaySound(Sound.MenuSlideIn);
								MoveOrtaAlan(2);

								OppenentFinder.Instance.isWaiting = true;
								GameFinder.Instance.startGameFinder(rayHit.collider.name);
								touchesActive = false;
							}
							else
							{
								getWarningText("You don't have enough coins. Buy some ?", new Vector3(0f, 3f, 0f), 0.35f, 2f, false);
							}
						}
						else
						{
							getWarningText("No Internet Connection", new Vector3(0f, -0.7f, 0f), 0.6f, 2f, true);
						}
					}
					else if (rayHit.collider.name == "replayButton")
					{
						GameAnalytics.NewDesignEvent("RematchClicked");
						Facebook.Unity.FB.LogAppEvent("RematchClicked");

						// A rematch needs coins of at least the bet amount. The button is hidden
						// in both cases, so it can be pressed only once.
						if (OppenentFinder.Instance.betAmount <= PlayerPrefs.GetInt("Coin"))
						{
							OppenentFinder.Instance.replayRequest();
							rayHit.collider.gameObject.SetActive(false);
						}
						else
						{
							rayHit.collider.gameObject.SetActive(false);
							getWarningText("You don't have enough coins to Rematch !", new Vector3(0f, 1.59f, 0f), 0.35f, 3f, false);
						}
					}
					else if (rayHit.collider.name == "finishBackButton")
					{
						OppenentFinder.Instance.returnToMenu();

						GameAnalytics.NewDesignEvent("CloseButtonClicked");
						Facebook.Unity.FB.LogAppEvent("CloseButtonClicked");
					}
					else if (rayHit.collider.name == "freeCoinButton")
					{
						GameAnalytics.NewDesignEvent("FreeCoinClicked");
						Facebook.Unity.FB.LogAppEvent("FreeCoinClicked");

						adController.current.showIncentivizedAd();
					}
					else if(rayHit.collider.name == "addCoinButton")
					{
						// Adds 100 coins and refreshes the label straight away.
						PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") + 100);
						Instance.coinText.text = PlayerPrefs.GetInt("Coin").ToString();
					}
				}

				// Any active drag ends on release, whatever the ray hit.
				if (musicTouching)
				{
					musicTouching = false;
				}

				if (soundTouching)
				{
					soundTouching = false;
				}
			}
		}

		// After isBackButtonEnabling is set, the back collider is re-enabled once 0.5 s of frame
		// time has built up, and the timer resets for the next use.
		if(isBackButtonEnabling && backButtonTimer < 0.5f)
		{
			backButtonTimer += Time.deltaTime;
			if(backButtonTimer >= 0.5f)
			{
				backButtonTimer = 0;
				isBackButtonEnabling = false;
				backButtonCollider.enabled = true;
			}
		}

		// While the keyboard object exists, its text is saved to PlayerPrefs and copied into the
		// profile texts every frame, using the same 20-character display rule as Awake.
		if(keyboard != null)
		{
            guestNameText.text = keyboard.text;
			PlayerPrefs.SetString("PlayerName0", guestNameText.text);
			VariableKeeper.Instance.playerName0 = guestNameText.text;

			if (VariableKeeper.Instance.playerName0.Length > 20)
			{
				FacebookRelated.Instance.profileText.text = VariableKeeper.Instance.playerName0.Substring(0, 19) + ".";
				FacebookRelated.Instance.profileText2.text = VariableKeeper.Instance.playerName0.Substring(0, 19) + ".";
			}
			else
			{
				FacebookRelated.Instance.profileText.text = VariableKeeper.Instance.playerName0;
				FacebookRelated.Instance.profileText2.text = VariableKeeper.Instance.playerName0;
			}
		}

		// Counts down the time given to getWarningText and hides the warning's parent panel when
		// it reaches zero.
		if(isWarningRemoving)
		{
			warningRemoveTimer -= Time.deltaTime;
			if(warningRemoveTimer <= 0)
			{
				warningText.transform.parent.gameObject.SetActive(false);
				isWarningRemoving = false;
			}
		}

		// The free-coin button is shown only on frames when a rewarded ad is available.
		if (adController.Instance.isIncentivizedAvailable())
		{
			freeCoinButton.gameObject.SetActive(true);
		}
		else
		{
			freeCoinButton.gameObject.SetActive(false);
		}
    }

	/// <summary>
	/// Slides ortaAlan over 0.5 s to x 0, -19.4 or -38.8, which are 19.4 units per panel, for
	/// indices 0, 1 and 2. Panel 2 hides the top-row buttons. Any other index does nothing and
	/// leaves menuIndex unchanged.
	/// </summary>
	public void MoveOrtaAlan(int index)
	{
		if (index == 0)
		{
			optionsButton.gameObject.SetActive(true);
			shopButton.gameObject.SetActive(true);
			quavitraLogo.gameObject.SetActive(true);
			ortaAlan.DOMoveX(0f, 0.5f).SetEase(Ease.OutSine);
			menuIndex = 0;
		}
		else if (index == 1)
		{
			optionsButton.gameObject.SetActive(true);
			shopButton.gameObject.SetActive(true);
			quavitraLogo.gameObject.SetActive(true);
			ortaAlan.DOMoveX(-19.4f, 0.5f).SetEase(Ease.OutSine);
			menuIndex = 1;
		}
		else if (index == 2)
		{
			optionsButton.gameObject.SetActive(false);
			shopButton.gameObject.SetActive(false);
			quavitraLogo.gameObject.SetActive(false);
			ortaAlan.DOMoveX(-38.8f, 0.5f).SetEase(Ease.OutSine);
			menuIndex = 2;
		}
	}

	/// <summary>
	/// Toggles the volume bar panel by moving it 1.64 units up or down from its current y over 0.15
	/// s, and swaps the options button between its hover and normal renderers.
	/// </summary>
	private void OptionsMenu()
	{
		if (optionsMenu)
		{
			SoundManager.Instance.PlaySound(Sound.MenuSlideOut);
			sesBars.DOMoveY(sesBars.position.y - 1.64f, 0.15f).SetEase(Ease.OutSine);
			optionsButtonHover.enabled = false;
			optionsButtonHover.transform.parent.GetComponent<Renderer>().enabled = true;
			optionsMenu = false;

		}
		else
		{
			SoundManager.Instance.PlaySound(Sound.MenuSlideIn);
			sesBars.DOMoveY(sesBars.position.y + 1.64f, 0.15f).SetEase(Ease.OutSine);
			optionsButtonHover.enabled = true;
			optionsButtonHover.transform.parent.GetComponent<Renderer>().enabled = false;
			optionsMenu = true;
		}
	}

	/// <summary>
	/// Gives team teamNo the colour colorIndex unless the other team already holds it. In the other
	/// team's list, the team's old colour fades back in and the new one fades out so it cannot be
	/// picked there. For example, with {0, 2}, team 0 picking 3 fades item 0 in and item 3 out in
	/// list 1 and stores {3, 2}, while team 0 picking 2 changes nothing. firstTimePass forces the
	/// update even when the colour is unchanged and skips the MiniMap refresh.
	/// </summary>
	private void SetColor(int colorIndex, int teamNo, bool firstTimePass)
	{
		int otherTeamIndex = teamNo == 0 ? 1 : 0;
		if (firstTimePass || teamColorIndexes[teamNo] != colorIndex)
		{
			if (colorIndex != teamColorIndexes[otherTeamIndex])
			{
				colorLists[otherTeamIndex].GetChild(teamColorIndexes[teamNo]).GetComponent<FadingMenuItem>().FadeIn();
				teamColorIndexes[teamNo] = colorIndex;
				colorLists[otherTeamIndex].GetChild(teamColorIndexes[teamNo]).GetComponent<FadingMenuItem>().FadeOut(0.2f);

				if (optionsMenu)
				{
					// With the options menu open, the selection cursor animates to the chosen
					// item; otherwise it snaps there.
					colorImlecs[teamNo].DOLocalMoveX(colorLists[teamNo].GetChild(colorIndex).localPosition.x, 0.3f);
				}
				else
				{
					colorImlecs[teamNo].localPosition = new Vector2(colorLists[teamNo].GetChild(colorIndex).localPosition.x, colorImlecs[teamNo].localPosition.y);
				}

				PlayerPrefs.SetInt("Team" + teamNo + "Color", colorIndex);
			}
		}

		if (!firstTimePass)
		{
			GetComponent<MiniMap>().Refresh();
		}
	}

	/// <summary>
	/// Maps the touch x to a volume between 0 and 1. For the sound bar, a touch at x 4.45 gives
	/// (4.45 - 3.6) / 1.7 = 0.5. Touches past either end clamp the handle and give 1 or 0. Any name
	/// other than "Sound" is treated as the music bar.
	/// </summary>
	private void SetBar(string barName)
	{
		float MAX_X;
		float MIN_X;
		Transform imlec;
		tk2dSprite bar;

		if (barName == "Sound")
		{
			MAX_X = SOUND_IMLEC_MAX_X;
			MIN_X = SOUND_IMLEC_MIN_X;
			imlec = soundImlec;
			bar = soundBar;
		}
		else
		{
			MAX_X = MUSIC_IMLEC_MAX_X;
			MIN_X = MUSIC_IMLEC_MIN_X;
			imlec = musicImlec;
			bar = musicBar;
		}

		Vector3 touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		float coefficient = 1;

		if (touchPoint.x <= MAX_X && touchPoint.x >= MIN_X)
		{
			imlec.position = new Vector3(touchPoint.x, imlec.position.y, imlec.position.z);

			coefficient = ((touchPoint.x - MIN_X) / (MAX_X - MIN_X));
			bar.scale = new Vector3(coefficient, 1, 1);
		}
		else if (touchPoint.x > MAX_X)
		{
			imlec.position = new Vector3(MAX_X, imlec.position.y, imlec.position.z);

			coefficient = 1f;
			bar.scale = new Vector3(coefficient, 1, 1);
		}
		else if (touchPoint.x < MIN_X)
		{
			imlec.position = new Vector3(MIN_X, imlec.position.y, imlec.position.z);

			coefficient = 0f;
			bar.scale = new Vector3(coefficient, 1, 1);
		}

		// The value is rounded to two decimals before it is applied and saved under "Sound" or
		// "Music", the same keys InitializeSounds reads.
		coefficient = (float)System.Math.Round(coefficient, 2);

		if (barName == "Sound")
		{
			SoundManager.Instance.SetSoundVolume(coefficient);
		}
		else
		{
			SoundManager.Instance.SetMusicVolume(coefficient);
		}

		PlayerPrefs.SetFloat(barName, coefficient);
	}

	/// <summary>
	/// Reverses the SetBar mapping. A saved music value of 0.5 gives x = 0.5 * 1.7 + 6.05 = 6.9,
	/// and a missing key defaults to 1, which puts the handle at its maximum.
	/// </summary>
	private void InitializeSounds()
	{
		float value = PlayerPrefs.GetFloat("Music", 1f);
		float xValue = value * (MUSIC_IMLEC_MAX_X - MUSIC_IMLEC_MIN_X) + MUSIC_IMLEC_MIN_X;

		musicImlec.position = new Vector3(xValue, musicImlec.position.y, musicImlec.position.z);
		musicBar.scale = new Vector3(value, 1, 1);
		SoundManager.Instance.SetMusicVolume(value);

		value = PlayerPrefs.GetFloat("Sound", 1f);
		xValue = value * (SOUND_IMLEC_MAX_X - SOUND_IMLEC_MIN_X) + SOUND_IMLEC_MIN_X;

		soundImlec.position = new Vector3(xValue, soundImlec.position.y, soundImlec.position.z);
		soundBar.scale = new Vector3(value, 1, 1);
		SoundManager.Instance.SetSoundVolume(value);
	}

	/// <summary>
	/// Picks layout values from the width-to-height ratio of Screen.currentResolution, checking
	/// thresholds from lowest to highest. For example, 1024x768 (1.33) takes the first branch,
	/// while 1920x1080 (1.78) matches none and keeps the scene's own layout.
	/// </summary>
	private void EkraniDuzenle()
	{
		float aspectFactor = (float)Screen.currentResolution.width / (float)Screen.currentResolution.height;

		if (aspectFactor <= 1.4f)
		{
			background.scale = new Vector3(1f, 1.35f, 1f);
			quavitraLogo.position = new Vector3(quavitraLogo.position.x, -6.25f, quavitraLogo.position.z);
			shopButton.position = new Vector3(shopButton.position.x, -6.25f, shopButton.position.z);
			optionsButton.position = new Vector3(optionsButton.position.x, -6.25f, optionsButton.position.z);
			sesBars.localPosition = new Vector3(sesBars.localPosition.x, -7.89f, sesBars.localPosition.z);
			freeCoinButton.localPosition = new Vector3(freeCoinButton.localPosition.x, 6.45f, freeCoinButton.localPosition.z);
			profilePicArea.localPosition = new Vector3(profilePicArea.localPosition.x, 5.97f, profilePicArea.localPosition.z);
		}
		else if (aspectFactor <= 1.55f)
		{
			background.scale = new Vector3(1f, 1.17f, 1f);
			quavitraLogo.position = new Vector3(quavitraLogo.position.x, -5.5f, quavitraLogo.position.z);
			shopButton.position = new Vector3(shopButton.position.x, -5.5f, shopButton.position.z);
			optionsButton.position = new Vector3(optionsButton.position.x, -5.5f, optionsButton.position.z);
			sesBars.localPosition = new Vector3(sesBars.localPosition.x, -7.11f, sesBars.localPosition.z);
			freeCoinButton.localPosition = new Vector3(freeCoinButton.localPosition.x, 5.62f, freeCoinButton.localPosition.z);
			profilePicArea.localPosition = new Vector3(profilePicArea.localPosition.x, 5.12f, profilePicArea.localPosition.z);
		}
		else if (aspectFactor <= 1.6f)
		{
			background.scale = new Vector3(1f, 1.12f, 1f);
			quavitraLogo.position = new Vector3(quavitraLogo.position.x, -5.21f, quavitraLogo.position.z);
			shopButton.position = new Vector3(shopButton.position.x, -5.21f, shopButton.position.z);
			optionsButton.position = new Vector3(optionsButton.position.x, -5.21f, optionsButton.position.z);
			sesBars.localPosition = new Vector3(sesBars.localPosition.x, -6.7f, sesBars.localPosition.z);
			freeCoinButton.localPosition = new Vector3(freeCoinButton.localPosition.x, 5.42f, freeCoinButton.localPosition.z);
			profilePicArea.localPosition = new Vector3(profilePicArea.localPosition.x, 4.92f, profilePicArea.localPosition.z);
		}
		else if (aspectFactor <= 1.7f)
		{
			background.scale = new Vector3(1f, 1.1f, 1f);
			quavitraLogo.position = new Vector3(quavitraLogo.position.x, -4.9f, quavitraLogo.position.z);
			shopButton.position = new Vector3(shopButton.position.x, -4.9f, shopButton.position.z);
			optionsButton.position = new Vector3(optionsButton.position.x, -4.9f, optionsButton.position.z);
			sesBars.localPosition = new Vector3(sesBars.localPosition.x, -6.56f, sesBars.localPosition.z);
			freeCoinButton.localPosition = new Vector3(freeCoinButton.localPosition.x, 5.12f, freeCoinButton.localPosition.z);
			profilePicArea.localPosition = new Vector3(profilePicArea.localPosition.x, 4.62f, profilePicArea.localPosition.z);
		}
	}

	/// <summary>
	/// Shows text at a world position and scale. A nonzero removeTime starts the countdown in
	/// Update, while 0 leaves the warning visible until something else hides it. hasBackground
	/// turns the parent panel's sprite on or off.
	/// </summary>
	public void getWarningText(string text, Vector3 position, float scale, float removeTime, bool hasBackground)
	{
		warningText.text = text;
		warningText.transform.localScale = new Vector3(scale, scale, 1f);
		warningText.transform.parent.position = position;
		warningText.transform.parent.gameObject.SetActive(true);

		if (removeTime != 0)
		{
			warningRemoveTimer = removeTime;
			isWarningRemoving = true;
		} else
		{
			isWarningRemoving = false;
		}

		if (hasBackground)
		{
			warningText.transform.parent.GetComponent<tk2dSprite>().enabled = true;
		}
		else
		{
			warningText.transform.parent.GetComponent<tk2dSprite>().enabled = false;
		}
	}
}
