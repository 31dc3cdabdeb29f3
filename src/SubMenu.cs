/*
 * Shows and hides an animated menu panel and acts once it has fully appeared. Enabling the object
 * slides two background halves in from off-screen, then Update fades in the listed sprites and
 * text meshes. Once the last text mesh is fully opaque, in MainScene it starts an AI match,
 * destroys the current match, or begins an online start handshake; in any other scene it loads
 * MainScene. CloseSubMenu runs this in reverse: Update waits for the fade-out, slides the halves
 * away, and then deactivates the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SubMenu : MonoBehaviour
{
	/// <summary>
	/// Resting X of the two halves when shown; the DISARI values are the off-screen X they start
	/// from and return to.
	/// </summary>
	private const float LEFT_BACKGROUND_X = -4.37f;
	private const float RIGHT_BACKGROUND_X = 4.37f;
	private const float LEFT_BACKGROUND_DISARI_X = -15.0f;
	private const float RIGHT_BACKGROUND_DISARI_X = 15.0f;
	public Transform leftBackground;
	public Transform rightBackground;
	public tk2dSprite[] spritesToMessWith;
	public tk2dTextMesh[] textMeshesToMessWith;
	public Transform[] pics;
	public bool isAiGame;

	/// <summary>
	/// Seconds the host keeps waiting for the client's ready flag; it is set to 6 when an online
	/// start begins.
	/// </summary>
	float readyBeginnerTimer;

	/// <summary>
	/// Phase flags that Update steps through: opening then opened after the slide-in, closing then
	/// closed after the fade-out. Each flag is cleared when its step runs, so that step fires only
	/// once.
	/// </summary>
	bool opening;
	bool closing;

	private bool closed;
	private bool opened;
	bool isStartingOnlineGame = false;
	bool isBeginningToGame = false;

	
	/// <summary>
	/// Runs on every activation, so each SetActive(true) replays the whole opening: every listed
	/// item goes to zero alpha and both halves are parked off-screen before the 0.5 s slide-in.
	/// </summary>
	void OnEnable()
	{
		for (int i = 0; i < spritesToMessWith.Length; i++)
		{
			spritesToMessWith[i].color = new Color(spritesToMessWith[i].color.r, spritesToMessWith[i].color.g, spritesToMessWith[i].color.b, 0f);
		}
		for (int i = 0; i < textMeshesToMessWith.Length; i++)
		{
			textMeshesToMessWith [i].color = new Color (textMeshesToMessWith [i].color.r, textMeshesToMessWith [i].color.g, textMeshesToMessWith [i].color.b, 0f);
		}
		leftBackground.localPosition = new Vector2(LEFT_BACKGROUND_DISARI_X, leftBackground.localPosition.y);
		rightBackground.localPosition = new Vector2(RIGHT_BACKGROUND_DISARI_X, rightBackground.localPosition.y);
		closing = false;
		closed = false;
		opening = true;
		leftBackground.DOLocalMoveX(LEFT_BACKGROUND_X, 0.5f).SetEase(Ease.OutBack);
		rightBackground.DOLocalMoveX(RIGHT_BACKGROUND_X, 0.5f).SetEase(Ease.OutBack);
	}
	
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// OutBack overshoots past its target, so this test can pass a little before the tween
		// settles.
		if (opening && leftBackground.localPosition.x >= LEFT_BACKGROUND_X && rightBackground.localPosition.x <= RIGHT_BACKGROUND_X)
		{
			opening = false;
			foreach (tk2dSprite sprite in spritesToMessWith)
			{
				if (sprite.gameObject.activeSelf)
				{
					sprite.GetComponent<FadingMenuItem>().FadeIn();
				}
			}
			foreach (tk2dTextMesh textMesh in textMeshesToMessWith)
			{
				if (textMesh.gameObject.activeSelf)
				{
					textMesh.GetComponent<FadingMenuItem>().FadeIn();
				}
			}
			opened = true;
		}
		else if (opened && textMeshesToMessWith[textMeshesToMessWith.Length - 1].color.a >= 1.0f)
		{
			opened = false;
			if (SceneManager.GetActiveScene().name == "MainScene")
			{
				if (!OppenentFinder.Instance.isOnlineGame)
				{
					VariableKeeper.Instance.isAiGame = true;

					if (!MenuController.Instance.isFirstGame)
					{
						GameFinder.Instance.destroyMatch(true);
					}
					else
					{
						VariableKeeper.Instance.isEnteringAIMatch = false;

						SceneManager.LoadSceneAsync("GameSceneWithAI");
					}
					
				}
				else
				{
					// The host starts a 6 s wait for the client, while a client sends its ready
					// flag instead.
					if (VariableKeeper.Instance.isServer)
					{
						isStartingOnlineGame = true;
						readyBeginnerTimer = 6f;
					}
					else
					{
						MenuLobbyManager.Instance.CallCmdSendReadyFlag();
					}
				}
				VariableKeeper.Instance.isMatchFinished = false;
			}
			else
			{
				if (!isAiGame)
				{
					SceneManager.LoadSceneAsync("MainScene");
				}
				else
				{
					SceneManager.LoadSceneAsync("MainScene");
				}
				
			}
		}
		else if (closing && textMeshesToMessWith[textMeshesToMessWith.Length - 1].color.a <= 0f)
		{
			closing = false;
			leftBackground.DOLocalMoveX(LEFT_BACKGROUND_DISARI_X, 0.5f);
			rightBackground.DOLocalMoveX(RIGHT_BACKGROUND_DISARI_X, 0.5f);
			closed = true;
		}
		else if (closed && leftBackground.localPosition.x <= LEFT_BACKGROUND_DISARI_X + 0.01f)
		{
			// Once slid out the menu hides, so the next SetActive(true) opens it again.
			closed = false;
			gameObject.SetActive(false);
		}
		#region onlineGameBeginSimple
		// The host moves to the game scene when the client reports ready or when the timer runs
		// out. For example, with no ready flag, this happens 6 s after the menu finished opening.
		if (VariableKeeper.Instance.isServer && isStartingOnlineGame)
		{
			//Karşı taraf hazır
			if (VariableKeeper.Instance.isClientReady || isBeginningToGame)
			{
				isStartingOnlineGame = false;
				VariableKeeper.Instance.isClientReady = false;
				isBeginningToGame = false;
				GameFinder.Instance.getGameScene();
			}
		}
		if (readyBeginnerTimer > 0 && isStartingOnlineGame)
		{
			readyBeginnerTimer -= Time.deltaTime;
			if (readyBeginnerTimer <= 0)
			{
				isBeginningToGame = true;
				readyBeginnerTimer = 0f;
			}
		}
		#endregion
	}

	public void CloseSubMenu()
	{
		// Normal time scale is restored first, because the fades, tweens and Update checks that
		// finish closing run on scaled time.
		Time.timeScale = 1f;
		opening = false;
		closing = true;
		foreach (tk2dSprite sprite in spritesToMessWith)
		{
			if (sprite.gameObject.activeSelf)
			{
				sprite.GetComponent<FadingMenuItem>().FadeOut(0f);
			}
		}
		foreach (tk2dTextMesh textMesh in textMeshesToMessWith)
		{
			if (textMesh.gameObject.activeSelf)
			{
				textMesh.GetComponent<FadingMenuItem>().FadeOut(0f);
			}
		}
	}
}
