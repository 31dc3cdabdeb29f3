/*
 * Handles in-game touch input, the volume slider, screen fitting and chat. While the pointer is
 * held, a collider tagged "Button" shows its first child's renderer in place of its own, and
 * touchingObject remembers it so the normal image can be restored. On release, the collider's name
 * selects the action, such as pause, resume, skip, restart, menu, chat or leave match. The slider
 * turns the pointer's world X into one volume for both sound and music and saves it to
 * PlayerPrefs. Chat balloons fade out on their own, and each chat the player sends also goes to
 * the other side.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour
{
	/// <summary>
	/// Slider track ends in world X; the span is 1.662.
	/// </summary>
	const float SOUND_IMLEC_MAX_X = -5.258f;
	/// <summary>
	/// The slider's world X at zero volume; SOUND_IMLEC_MAX_X is full volume.
	/// </summary>
	const float SOUND_IMLEC_MIN_X = -6.92f;

	Ray ray;
	RaycastHit2D rayHit;

	GameController gc;
	/// <summary>
	/// The button currently shown pressed, kept so its normal image can be restored when the
	/// pointer leaves it or is released.
	/// </summary>
	GameObject touchingObject;
	public GameObject pauseMenu;
	public GameObject chatMenu;
	public Collider2D chatMenuButton;
	public Transform soundImlec;
	public Transform topUI;
	public tk2dSprite soundBar;
	public tk2dSprite background;
	public tk2dTextMesh campaignLevelText;
	public tk2dTextMesh campaignRoundText;
	public SubMenu campaignLevelMenu;
	bool soundTouching = false;
	// Common
	public MiniMenu miniMenu;
	/// <summary>
	/// Sibling index of the last chat option pressed.
	/// </summary>
	private int questionIndex = 0;
	bool chatMenuOpen = false;
	public tk2dSprite chatBalloonPlayer;
	public tk2dSprite chatBalloonAI;
	public tk2dTextMesh chatBalloonPlayerText;
	public tk2dTextMesh chatBalloonAIText;

	private static UIController myInstance = null;

	/// <summary>
	/// Finds the first UIController in the loaded scene; if there is none, it creates a GameObject
	/// carrying a new one, so the getter does not return null.
	/// </summary>
	public static UIController Instance
	{
		get
		{
			if (myInstance == null)
			{
				myInstance = FindObjectOfType(typeof(UIController)) as UIController;
			}

			if (myInstance == null)
			{
				GameObject obj = new GameObject("UIController");
				myInstance = obj.AddComponent(typeof (UIController)) as UIController;
			}

			return myInstance;
		}
	}

	void Start()
	{
		// gc must be set before EkraniDuzenle, which positions gc.plusTenTexts.
		gc = GetComponent<GameController>();
		InitializeSounds();
		EkraniDuzenle();
		// If player 2 change the chat balloon position
		if (!VariableKeeper.Instance.isServer)
		{
			changeChatToSecondPlayerPosition();
		}
	}

	void Update()
	{
		#region touching
		// Each frame the button is held, a 2D ray is cast under the pointer. A pressed button
		// needs its own Renderer plus a first child with a Renderer, because GetChild(0) fails on
		// a childless object.
		if (Input.GetMouseButton(0))
		{
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			rayHit = Physics2D.Raycast(ray.origin, ray.direction);
			if (rayHit.collider != null && !soundTouching)
			{
				// Moving onto a different collider restores the previous button's normal image.
				if (touchingObject != null && touchingObject != rayHit.collider.gameObject)
				{
					if (touchingObject.GetComponent<Renderer>() != null)
					{
						touchingObject.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
						touchingObject.GetComponent<Renderer>().enabled = true;
					}
				}
				if (rayHit.collider.CompareTag("Button"))
				{
					rayHit.collider.transform.GetChild(0).GetComponent<Renderer>().enabled = true;
					rayHit.collider.GetComponent<Renderer>().enabled = false;
					touchingObject = rayHit.collider.gameObject;
				}
				else
				{
					if (touchingObject != null && touchingObject.transform.GetChild(0).GetComponent<Renderer>() != null)
					{
						touchingObject.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
						touchingObject.GetComponent<Renderer>().enabled = true;
					}
				}
				// Touching either the slider handle or its bar sets the volume at once.
				if (rayHit.collider.name == "soundImlec")
				{

					SetSoundBar();
					soundTouching = true;
				}
				else if (rayHit.collider.name == "soundBar")
				{
					SetSoundBar();
					soundTouching = true;
				}
			}
			else if (rayHit.collider != null)
			{
				if (rayHit.collider.name == "soundImlec" && soundTouching)
				{
					SetSoundBar();
				}
			}
			else
			{
				if (touchingObject != null && touchingObject.transform.GetChild(0).GetComponent<Renderer>() != null)
				{
					touchingObject.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
					touchingObject.GetComponent<Renderer>().enabled = true;
				}
			}
			if (soundTouching)
			{
				soundTouching = false;
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			rayHit = Physics2D.Raycast(ray.origin, ray.direction);
			// On release, the button is restored to its normal image before its action runs.
			if (rayHit.collider != null)
			{
				if (rayHit.collider.CompareTag("Button"))
				{
					rayHit.collider.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
					rayHit.collider.GetComponent<Renderer>().enabled = true;
				}
				else
				{
					if (touchingObject != null && touchingObject.transform.GetChild(0).GetComponent<Renderer>() != null)
					{
						touchingObject.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
						touchingObject.GetComponent<Renderer>().enabled = true;
					}
				}
				if (rayHit.collider.name == "pauseButton")
				{
					// The pause menu opens only while GameController allows it.
					if (gc.PauseScreenEnable)
					{
						SoundManager.Instance.PlaySound(Sound.MenuSlideIn);
						pauseMenu.SetActive(true);

					}
				}
				else if (rayHit.collider.name == "resumeButton" || rayHit.collider.name == "PauseMenu")
				{
					SoundManager.Instance.PlaySound(Sound.MenuSlideOut);
					pauseMenu.GetComponent<SubMenu>().CloseSubMenu();
				}
				else if (rayHit.collider.name == "skipButton" || rayHit.collider.name == "Tutorial")
				{
					SoundManager.Instance.PlaySound(Sound.MenuSlideOut);
					gc.tutorial.GetComponent<SubMenu>().CloseSubMenu();
				}
				else if (rayHit.collider.name == "restartButton")
				{
					Time.timeScale = 1f;
					SoundManager.Instance.PlaySound(Sound.Button);
					Application.LoadLevel(Application.loadedLevel);
				}
				else if (rayHit.collider.name == "menuButton")
				{
					SoundManager.Instance.PlaySound(Sound.Button);
					miniMenu.ButtonPressed();
					touchingObject = null;
				}
				else if (rayHit.collider.name == "soundImlec")
				{
					SoundManager.Instance.PlaySound(Sound.Button);
				}
				else if (rayHit.collider.name == "soundBar")
				{
					SoundManager.Instance.PlaySound(Sound.Button);
				}
				else if (rayHit.collider.name == "chatButton")
				{
					SoundManager.Instance.PlaySound(Sound.Button);
					// The button's parent's position among its siblings, then the text of the
					// button's second child, which becomes the balloon text.
					questionIndex = rayHit.transform.parent.GetSiblingIndex();
					Debug.LogError(questionIndex);
					ShowChatBalloon(rayHit.transform.GetChild(1).GetComponent<tk2dTextMesh>().text);
					
				}
				else if (rayHit.collider.name == "leaveMatchButton")
				{
					SoundManager.Instance.PlaySound(Sound.Button);
					// Passes the input manager's own isServer value, so the forfeit is reported
					// for the side that pressed the button.
					InGameInputManager.Instance.CallCmdForfeited(InGameInputManager.Instance.isServer);
				}

				// Releasing over anything other than the "chat" collider closes an open chat menu,
				// and releasing over it opens the menu. While the menu is open, its button's
				// collider is disabled, so it closes on the next tap elsewhere or on empty space.
				if (rayHit.collider.name != "chat")
				{
					if(chatMenuOpen)
						CloseChatMenu();
				}
				else
				{
					SoundManager.Instance.PlaySound (Sound.Button);
					if (!chatMenuOpen)
					{
						OpenChatMenu();
					}
				}
			}
			else 
			{
				if (touchingObject != null && touchingObject.transform.GetChild(0).GetComponent<Renderer>() != null)
				{
					touchingObject.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
					touchingObject.GetComponent<Renderer>().enabled = true;
				}
				if(chatMenuOpen)
					CloseChatMenu();
			}
		}
		#endregion

		if (Input.GetKeyUp(KeyCode.Escape))
		{
		}
	}

	/// <summary>
	/// Maps the pointer's world X onto the track, clamping outside it. For example, x = -6.089
	/// gives (-6.089 + 6.92) / 1.662 = 0.5, and any x above -5.258 gives 1.
	/// </summary>
	private void SetSoundBar()
	{
		float imlecMaxX = SOUND_IMLEC_MAX_X;
		float imlecMinX = SOUND_IMLEC_MIN_X;
		Transform imlec = soundImlec;
		tk2dSprite bar = soundBar;

		Vector3 touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		float percentage = 1.0f;
		if (touchPoint.x <= imlecMaxX && touchPoint.x >= imlecMinX)
		{
			imlec.position = new Vector3(touchPoint.x, imlec.position.y, imlec.position.z);
			percentage = (touchPoint.x - imlecMinX) / (imlecMaxX - imlecMinX);
			bar.scale = new Vector3(percentage, 1f, 1f);
		}
		else if (touchPoint.x > imlecMaxX)
		{
			imlec.position = new Vector3(imlecMaxX, imlec.position.y, imlec.position.z);
			percentage = 1.0f;
			bar.scale = new Vector3(percentage, 1f, 1f);
		}
		else if (touchPoint.x < imlecMinX)
		{
			imlec.position = new Vector3(imlecMinX, imlec.position.y, imlec.position.z);
			percentage = 0f;
			bar.scale = new Vector3(percentage, 1f, 1f);
		}
		// Rounded to two decimals, and that one value is applied and saved as both sound and
		// music.
		percentage = (float)Math.Round(percentage, 2);
		SoundManager.Instance.SetSoundVolume(percentage);
		SoundManager.Instance.SetMusicVolume(percentage);
		PlayerPrefs.SetFloat("Music", percentage);
		PlayerPrefs.SetFloat("Sound", percentage);
	}

	/// <summary>
	/// Does the reverse of SetSoundBar using the saved "Sound" value, which defaults to 1. For
	/// example, 0.5 places the handle at 0.5 × 1.662 − 6.92 = -6.089.
	/// </summary>
	private void InitializeSounds()
	{
		float percentage = PlayerPrefs.GetFloat("Sound", 1.0f);
		float xCorPos = percentage * (SOUND_IMLEC_MAX_X - SOUND_IMLEC_MIN_X) + SOUND_IMLEC_MIN_X;
		soundImlec.position = new Vector3(xCorPos, soundImlec.position.y, soundImlec.position.z);
		soundBar.scale = new Vector3(percentage, 1f, 1f);
		SoundManager.Instance.SetSoundVolume(percentage);
		SoundManager.Instance.SetMusicVolume(percentage);
	}

	private void EkraniDuzenle()
	{
		// Width divided by height picks the layout. For example, 1024×768 gives 1.33, which
		// stretches the background by 1.35; 16:10 gives 1.6 and falls in the middle branch; 16:9
		// gives 1.78 and matches no branch, so nothing changes.
		float ratio = (float)Screen.currentResolution.width / (float)Screen.currentResolution.height;
		if(ratio <= 1.55f)
		{
			if(ratio <= 1.4f)
			{
				background.scale = new Vector3(1f, 1.35f, 1f);
			}
			else
			{
				background.scale = new Vector3(1f, 1.17f, 1f);
			}
			topUI.position = new Vector3(topUI.position.x, 5.34f, topUI.position.z);
			gc.plusTenTexts.position = new Vector3(gc.plusTenTexts.position.x, 1.8f, GameController.Instance.plusTenTexts.position.z);
		}
		else if(ratio <= 1.6f)
		{
			background.scale = new Vector3(1f, 1.12f, 1f);
			topUI.position = new Vector3(topUI.position.x, 5.14f, topUI.position.z);
			gc.plusTenTexts.position = new Vector3(gc.plusTenTexts.position.x, 1.6f, gc.plusTenTexts.position.z);
		}
		else if(ratio <= 1.7f)
		{
			background.scale = new Vector3(1f, 1.1f, 1f);
			topUI.position = new Vector3(topUI.position.x, 5.03f, topUI.position.z);
			gc.plusTenTexts.position = new Vector3(gc.plusTenTexts.position.x, 1.49f, gc.plusTenTexts.position.z);
		}
	}
	
	/// <summary>
	/// The menu and its button's collider toggle together, so the button cannot be pressed while
	/// the menu is open.
	/// </summary>
	private void OpenChatMenu()
	{
		chatMenuOpen = true;
		chatMenu.SetActive (true);
		chatMenuButton.enabled = false; 
	}

	private void CloseChatMenu()
	{
		chatMenuOpen = false;
		chatMenu.SetActive (false);
		chatMenuButton.enabled = true; 
	}

	private void ShowChatBalloon(string text)
	{
		chatBalloonPlayerText.text = text;
		Color textColor = chatBalloonPlayerText.color;
		textColor.a = 1;
		chatBalloonPlayerText.color = textColor;
		Color balloonColor = chatBalloonPlayer.color;
		balloonColor.a = 1;
		chatBalloonPlayer.color = balloonColor;
		chatBalloonPlayer.gameObject.SetActive(true);
		// The last message's fades stop, so they neither fade nor hide this one.
		DOTween.Kill(chatBalloonPlayer);
		// Both fades are tagged with the balloon sprite, so a single Kill stops them both. After a
		// 2 s delay, they fade to zero alpha over 0.5 s, and the text fade's completion then hides
		// the balloon.
		DOTween.ToAlpha(()=>chatBalloonPlayer.color,x=>chatBalloonPlayer.color= x,0,0.5f).SetDelay(2f).SetTarget(chatBalloonPlayer);
		DOTween.ToAlpha(()=>chatBalloonPlayerText.color,x=>chatBalloonPlayerText.color= x,0,0.5f).SetDelay(2f).SetTarget(chatBalloonPlayer).OnComplete(()=>chatBalloonPlayer.gameObject.SetActive(false));

		// The host sends the text through the Rpc call and a client through the Cmd call.
		if (VariableKeeper.Instance.isServer)
		{
			InGameInputManager.Instance.CallRpcShowOpponentChat(text);
		}
		else
		{
			InGameInputManager.Instance.CallCmdShowOpponentChat(text);
		}
	}

	/// <summary>
	/// Works like ShowChatBalloon for the opponent's balloon, but sends nothing over the network.
	/// </summary>
	public void ShowOpponentChatBalloon(string text)
	{
		chatBalloonAIText.text = text;
		Color textColor = chatBalloonAIText.color;
		textColor.a = 1;
		chatBalloonAIText.color = textColor;
		Color balloonColor = chatBalloonAI.color;
		balloonColor.a = 1;
		chatBalloonAI.color = balloonColor;
		chatBalloonAI.gameObject.SetActive(true);
		DOTween.Kill(chatBalloonAI);
		DOTween.ToAlpha(()=>chatBalloonAI.color,x=>chatBalloonAI.color= x,0,0.5f).SetDelay(2f).SetTarget(chatBalloonAI);
		DOTween.ToAlpha(()=>chatBalloonAIText.color,x=>chatBalloonAIText.color= x,0,0.5f).SetDelay(2f).SetTarget(chatBalloonAI).OnComplete(()=>chatBalloonAI.gameObject.SetActive(false));
	}

	/// <summary>
	/// Called for a non-host player: it mirrors the chat button, the chat menu and the player
	/// balloon by turning them 180° about Y, with the button and player balloon moved to X 2.346
	/// and the opponent balloon to X -2.346.
	/// </summary>
	void changeChatToSecondPlayerPosition ()
	{
		chatMenuButton.transform.localPosition = new Vector3 (2.346f, chatMenuButton.transform.localPosition.y, chatMenuButton.transform.localPosition.z);
		chatMenuButton.transform.localEulerAngles = new Vector3 (0, 180, 0);
		chatMenu.transform.localEulerAngles = new Vector3 (0, 180, 0);
		chatMenu.transform.localPosition = new Vector3 (chatMenu.transform.localPosition.x, chatMenu.transform.localPosition.y, 1.5f);
		chatBalloonPlayer.transform.localPosition = new Vector3 (2.346f, chatBalloonPlayer.transform.localPosition.y, chatBalloonPlayer.transform.localPosition.z);
		chatBalloonPlayer.transform.localEulerAngles = new Vector3 (0, 180, 0);
		chatBalloonPlayerText.transform.localEulerAngles = new Vector3 (0, 180, 0);
		chatBalloonAI.transform.localPosition = new Vector3 (-2.346f, chatBalloonAI.transform.localPosition.y, chatBalloonAI.transform.localPosition.z);
		chatBalloonAI.transform.localEulerAngles = new Vector3 (0, 180, 0);
		chatBalloonAIText.transform.localEulerAngles = new Vector3 (0, 180, 0);
	}
}
