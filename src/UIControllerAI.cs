/*
 * Drives the in-match UI against the computer opponent. Each frame Update raycasts the pointer in
 * 2D and, while the button is held, swaps the pressed and normal renderers of objects tagged
 * Button. On release it dispatches on the hit collider's name to pause, tutorial, restart, menu,
 * leave-match and chat actions. A volume slider maps the pointer's world x to one value for both
 * sound and music and stores it in PlayerPrefs, and InitializeSounds restores that value at Start.
 * Chat runs through DOTween fades: when a player phrase finishes fading, AITalk picks a reply by
 * questionIndex and a coroutine shows it after a random delay.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using GameAnalyticsSDK;

public class UIControllerAI : MonoBehaviour
{
    /// <summary>
    /// World-x bounds for the soundImlec transform. The 1.662-unit span between them maps linearly
    /// onto volume 0 to 1 in both SetSoundBar and InitializeSounds, so the two methods depend on
    /// the same pair.
    /// </summary>
    private const float SOUND_IMLEC_MAX_X = -5.258f;
    private const float SOUND_IMLEC_MIN_X = -6.92f;

    Ray ray;
    RaycastHit2D rayHit;

    private GameControllerAI gc;
    /// <summary>
    /// The Button-tagged object currently shown pressed, kept so its renderers can be restored when
    /// the pointer slides off or lifts elsewhere.
    /// </summary>
    private GameObject touchingObject;

    public GameObject pauseMenu;

    public GameObject chatMenu;
    public Collider2D chatMenuButton;

    public Transform soundImlec, topUI;
    public tk2dSprite soundBar, background;

    public tk2dTextMesh campaignLevelText;
    public tk2dTextMesh campaignRoundText;

    public SubMenu campaignLevelMenu;
    bool soundTouching;

    public MiniMenu miniMenu;

    bool isAIMuted;

    bool chatMenuOpen;
    public tk2dSprite chatBalloonPlayer, chatBalloonAI;
    public tk2dTextMesh chatBalloonPlayerText, chatBalloonAIText;

    /// <summary>
    /// Index of the last phrase asked, set by a chat button tap or by AIQuestion; AITalk reads it
    /// to choose the reply, so it must match the child order of chatMenu.
    /// </summary>
    int questionIndex;

    /// <summary>
    /// GameControllerAI must be on the same object, and gc is fetched first because EkraniDuzenle
    /// reads gc.plusTenTexts.
    /// </summary>
    void Start()
    {
        gc = GetComponent<GameControllerAI>();

        this.InitializeSounds();

        EkraniDuzenle();
    }

    void Update()
    {
        // Runs on every frame the button is held, so the highlight follows the pointer across
        // buttons; the release frame goes to the GetMouseButtonUp branch, since GetMouseButton is
        // false then.
        if (Input.GetMouseButton(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            rayHit = Physics2D.Raycast(ray.origin, ray.direction);

            if (rayHit.collider != null && !soundTouching)
            {
                // The pointer moved onto another collider, so the previously pressed object
                // returns to its normal look: root renderer on, child 0 renderer off.
                if (touchingObject != null && touchingObject != rayHit.collider.gameObject &&
                    touchingObject.GetComponent<Renderer>() != null)
                {
                    touchingObject.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
                    touchingObject.GetComponent<Renderer>().enabled = true;
                }

                // A button's pressed image is its child 0, and showing it while hiding the root
                // renderer is the press highlight; any Button-tagged collider needs that child, or
                // GetChild(0) throws.
                if (rayHit.collider.CompareTag("Button"))
                {
                    rayHit.collider.transform.GetChild(0).GetComponent<Renderer>().enabled = true;
                    rayHit.collider.GetComponent<Renderer>().enabled = false;

                    touchingObject = rayHit.collider.gameObject;
                }
                else if (touchingObject != null && touchingObject.transform.GetChild(0).GetComponent<Renderer>() != null)
                {
                    touchingObject.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
                    touchingObject.GetComponent<Renderer>().enabled = true;
                }

                if (rayHit.collider.name == "soundImlec")
                {
                    this.SetSoundBar();
                    this.soundTouching = true;
                }
                else if (rayHit.collider.name == "soundBar")
                {
                    this.SetSoundBar();
                    this.soundTouching = true;
                }
            }
            else if (rayHit.collider != null) 
            {
                if (rayHit.collider.name == "soundImlec" && soundTouching)
                {
                    this.SetSoundBar();
                }
            }
            else if(touchingObject != null && touchingObject.transform.GetChild(0).GetComponent<Renderer>() != null)
            {
                touchingObject.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
                touchingObject.GetComponent<Renderer>().enabled = true;
            }

            if (this.soundTouching) this.soundTouching = false;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            rayHit = Physics2D.Raycast(ray.origin, ray.direction);

            if (rayHit.collider != null)
            {
                if (rayHit.collider.CompareTag("Button"))
                {
                    rayHit.collider.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
                    rayHit.collider.GetComponent<Renderer>().enabled = true;
                }
                else if (touchingObject != null && touchingObject.transform.GetChild(0).GetComponent<Renderer>() != null)
                {
                    touchingObject.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
                    touchingObject.GetComponent<Renderer>().enabled = true;
                }

                if (rayHit.collider.name == "pauseButton")
                {
                    if (gc.PauseScreenEnable)
                    {
                        SoundManager.Instance.PlaySound(Sound.MenuSlideIn);
                        pauseMenu.SetActive(true);
                    }
                }
                else if (rayHit.collider.name == "resumeButton" || rayHit.collider.name == "PauseMenu")
                {
                    SoundManager.Instance.PlaySound(Sound.MenuSlideOut);
                    // A collider named PauseMenu closes the menu the same way resume does.
                    pauseMenu.GetComponent<SubMenu>().CloseSubMenu();
                }
                else if (rayHit.collider.name == "skipButton" || rayHit.collider.name == "Tutorial")
                {
                    SoundManager.Instance.PlaySound(Sound.MenuSlideOut);
                    gc.tutorial.GetComponent<SubMenu>().CloseSubMenu();
                }
                else if (rayHit.collider.name == "restartButton")
                {
                    // Time.timeScale persists across scene loads, so it is reset to 1 first;
                    // otherwise any altered scale would carry into the reloaded match.
                    Time.timeScale = 1f;

                    SoundManager.Instance.PlaySound(Sound.Button);
                    Application.LoadLevel(Application.loadedLevel);
                }
                else if (rayHit.collider.name == "menuButton")
                {
                    SoundManager.Instance.PlaySound(Sound.Button);
                    miniMenu.ButtonPressed();
                    // Cleared so later frames stop resetting this button's renderers.
                    this.touchingObject = null;
                }
                else if (rayHit.collider.name == "soundImlec")
                {
                    SoundManager.Instance.PlaySound(Sound.Button);
                }
                else if (rayHit.collider.name == "soundBar")
                {
                    SoundManager.Instance.PlaySound(Sound.Button);
                }
                else if(rayHit.collider.name == "chatButton")
                {
                    SoundManager.Instance.PlaySound(Sound.Button);

                    // The parent's sibling index is the phrase's position among chatMenu children,
                    // which is the same index AITalk uses into texts, and the shown phrase is the
                    // tk2dTextMesh on child 1. For example, tapping the third phrase sets
                    // questionIndex to 2.
                    questionIndex = rayHit.transform.parent.GetSiblingIndex();                    
                    ShowChatBalloon(true, rayHit.transform.GetChild(1).GetComponent<tk2dTextMesh>().text);
                }
                
                else if (rayHit.collider.name == "leaveMatchButton")
                {
                    SoundManager.Instance.PlaySound(Sound.Button);

                    // Leaving counts as a loss: EndResult 1 and winnerId 1 are recorded, the
                    // finish scene is flagged, and the bet is subtracted from the stored coins
                    // before the loading screen shows.
                    PlayerPrefs.SetInt("EndResult", 1);

                    VariableKeeper.Instance.winnerId = 1;
                    VariableKeeper.Instance.isShowingFinishScene = true;
                    PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") - PlayerPrefs.GetInt("BetAmount"));
            
                    GameAnalytics.NewDesignEvent("AbondenedTheGame");
                    GameAnalytics.NewDesignEvent("LostTheGame");

                    GameControllerAI.Instance.loadingScreen.SetActive(true);
                }

                // Releasing on anything but the chat collider closes an open menu, including a
                // phrase button, so picking a phrase shows its balloon and closes the menu in one
                // release.
                if (rayHit.collider.name != "chat")
                {
                    if (chatMenuOpen) CloseChatMenu();
                }
                else
                {
                    SoundManager.Instance.PlaySound(Sound.Button);

                    if (!chatMenuOpen)OpenChatMenu();
                }
            }
            else
            {
                if (touchingObject != null && touchingObject.transform.GetChild(0).GetComponent<Renderer>() != null)
                {
                    touchingObject.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
                    touchingObject.GetComponent<Renderer>().enabled = true;
                }

                if (chatMenuOpen) CloseChatMenu();
            }
        }

        if(Input.GetKeyUp(KeyCode.Escape))
        {
        }
    }

    #region Sound Bar
    /// <summary>
    /// Inside the bounds, the handle follows the pointer and the bar's x scale equals the fraction;
    /// outside them, both clamp to the nearest end. For example, x = -6.089 gives (-6.089 + 6.92) /
    /// 1.662 = 0.5. The result is rounded to two decimals, applied to both volumes and saved under
    /// both keys.
    /// </summary>
    void SetSoundBar()
    {
        float maxX = UIControllerAI.SOUND_IMLEC_MAX_X, minX = UIControllerAI.SOUND_IMLEC_MIN_X;

        var imlec = this.soundImlec;
        var bar = this.soundBar;

        var touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        float percentage = 1f;

        if(touchPoint.x <= maxX && touchPoint.x >= minX)
        {
            imlec.position = new Vector3(touchPoint.x, imlec.position.y, imlec.position.z);

            percentage = (touchPoint.x - minX) / (maxX - minX);

            bar.scale = new Vector3(percentage, 1f, 1f);
        }
        else if(touchPoint.x > maxX)
        {
            imlec.position = new Vector3(maxX, imlec.position.y, imlec.position.z);
            percentage = 1f;
            bar.scale = new Vector3(percentage, 1, 1);
        }
        else if(touchPoint.x < minX)
        {
            imlec.position = new Vector3(minX, imlec.position.y, imlec.position.z);
            percentage = 0f;
            bar.scale = new Vector3(percentage, 1, 1);
        }

        percentage = (float)System.Math.Round(percentage, 2);

        SoundManager.Instance.SetSoundVolume(percentage);
        SoundManager.Instance.SetMusicVolume(percentage);
        PlayerPrefs.SetFloat("Music", percentage);
        PlayerPrefs.SetFloat("Sound", percentage);
        
    }

    /// <summary>
    /// Reverses SetSoundBar's mapping. The stored Sound value, 1 when absent, becomes a handle x;
    /// for example, 0.5 gives 0.5 * 1.662 - 6.92 = -6.089. Only Sound is read, which works because
    /// SetSoundBar always writes Music and Sound equal.
    /// </summary>
    void InitializeSounds()
    {
        var value = PlayerPrefs.GetFloat("Sound", 1f);

        float x = (value * (UIControllerAI.SOUND_IMLEC_MAX_X - UIControllerAI.SOUND_IMLEC_MIN_X)) + UIControllerAI.SOUND_IMLEC_MIN_X;
        this.soundImlec.position = new Vector3(x,
            this.soundImlec.position.y, this.soundImlec.position.z);

        this.soundBar.scale = new Vector3(value, 1, 1);

        SoundManager.Instance.SetSoundVolume(value);
        SoundManager.Instance.SetMusicVolume(value);
    }
    #endregion

    /// <summary>
    /// Sets the background's height scale and the y of topUI and gc.plusTenTexts from the display's
    /// width-to-height ratio. For example, 1024x768 gives 1.33 and a y scale of 1.35, and 960x640
    /// gives 1.5 and 1.17. Ratios above 1.7, such as 1920x1080 at 1.78, leave everything as placed
    /// in the scene.
    /// </summary>
    void EkraniDuzenle()
    {
        var ratio = (float)Screen.currentResolution.width / (float)Screen.currentResolution.height;
        if (ratio <= 1.55f)
        {
            if (ratio <= 1.4f)
            {
                this.background.scale = new Vector3(1f, 1.35f, 1f);
            }
            else
            {
                this.background.scale = new Vector3(1f, 1.17f, 1f);
            }

            this.topUI.position = new Vector3(this.topUI.position.x, 5.34f, this.topUI.position.z);
            this.gc.plusTenTexts.position = new Vector3(this.gc.plusTenTexts.position.x, 1.8f, GameControllerAI.Instance.plusTenTexts.position.z);
        }
        else if (ratio <= 1.6f)
        {
            this.background.scale = new Vector3(1f, 1.12f, 1f);
            this.topUI.position = new Vector3(this.topUI.position.x, 5.14f, this.topUI.position.z);
            this.gc.plusTenTexts.position = new Vector3(this.gc.plusTenTexts.position.x, 1.6f, this.gc.plusTenTexts.position.z);
        }
        else if (ratio <= 1.7f)
        {
            this.background.scale = new Vector3(1f, 1.1f, 1f);

            this.topUI.position = new Vector3(this.topUI.position.x, 5.03f, this.topUI.position.z);

            this.gc.plusTenTexts.position = new Vector3(this.gc.plusTenTexts.position.x, 1.49f, this.gc.plusTenTexts.position.z);
        }
    }

    #region Chat Menu

    /// <summary>
    /// While the menu is open the chat button's collider is off, so raycasts stop hitting it;
    /// chatMenuOpen tracks the menu's active state and changes only through these two methods.
    /// </summary>
    void OpenChatMenu()
    {
        chatMenuOpen = true;
        chatMenu.SetActive(true);

        chatMenuButton.enabled = false;
    }
    void CloseChatMenu()
    {
        chatMenuOpen = false;
        chatMenu.SetActive(false);

        chatMenuButton.enabled = true;
    }

    /// <summary>
    /// Shows a phrase at full alpha, then after 2 s fades the balloon and its text over 0.5 s. Only
    /// the player's fade calls AITalk(true), which is what makes the computer answer. The
    /// computer's balloon is skipped entirely while isAIMuted is set.
    /// </summary>
    void ShowChatBalloon(bool isPlayer, string text)
    {
        if (isPlayer)
        {
            chatBalloonPlayerText.text = text;

            var textColor = chatBalloonPlayerText.color;
            textColor.a = 1;
            chatBalloonPlayerText.color = textColor;

            var balloonColor = chatBalloonPlayer.color;
            balloonColor.a = 1;
            chatBalloonPlayer.color = balloonColor;

            chatBalloonPlayer.gameObject.SetActive(true);
            // The balloon's fade has no callback; the text fade's OnComplete hides the object for
            // both. The last phrase's fades stop first, so they neither hide this one nor answer.
            DOTween.Kill(chatBalloonPlayer);
            DOTween.ToAlpha(() => chatBalloonPlayer.color, x => chatBalloonPlayer.color = x, 0, .5f).SetDelay(2f).SetTarget(chatBalloonPlayer);
            DOTween.ToAlpha(() => chatBalloonPlayerText.color, x => chatBalloonPlayerText.color = x, 0, .5f).SetDelay(2f).SetTarget(chatBalloonPlayer).
                OnComplete(() =>
                {
                    chatBalloonPlayer.gameObject.SetActive(false);
                    AITalk(true);
                });
        }
        else if(!isAIMuted)
        {
            chatBalloonAIText.text = text;

            var textColor = chatBalloonAIText.color;
            textColor.a = 1;
            chatBalloonAIText.color = textColor;

            var balloonColor = chatBalloonAI.color;
            balloonColor.a = 1;
            chatBalloonAI.color = balloonColor;

            chatBalloonAI.gameObject.SetActive(true);
            DOTween.Kill(chatBalloonAI);
            DOTween.ToAlpha(() => chatBalloonAI.color, x => chatBalloonAI.color = x, 0, .5f).SetDelay(2f).SetTarget(chatBalloonAI);
            DOTween.ToAlpha(() => chatBalloonAIText.color, x => chatBalloonAIText.color = x, 0, .5f).SetDelay(2f).SetTarget(chatBalloonAI).
               OnComplete(() =>
               {
                   chatBalloonAI.gameObject.SetActive(false);
               });
        }
    }

    /// <summary>
    /// Reads the canned phrases from the chat menu children (child 0, child 1 text), so the answer
    /// table below follows their order. Computer replies are muted entirely while isAIMuted is
    /// set.
    /// </summary>
    void AITalk(bool answering)
    {
        if (isAIMuted) return;

        Transform t = chatMenu.transform;

        // Rebuilt on every call; the fixed indices below need at least five children.
        string[] texts = new string[t.childCount];
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i] = t.GetChild(i).GetChild(0).GetChild(1).GetComponent<tk2dTextMesh>().text; 
        }

        if (answering)
        {
            string textToSay = string.Empty;
           
            // randNo is an integer from 0 to 9, so each step is 10 percent. For question 1, 0
            // gives texts[0], 1 or 2 gives texts[2], 3 gives texts[3], and 4 to 9 gives no reply.
            // Question 0 and any index above 4 never get a reply.
            var randNo = UnityEngine.Random.Range(0, 10);
            if (questionIndex == 0)
            {
            }
            else if (questionIndex == 1)
            {
                if (randNo < 1)
                {
                    textToSay = texts[0];
                }
                else if (randNo < 3)
                {
                    textToSay = texts[2];
                }
                else if (randNo < 4)
                {
                    textToSay = texts[3];
                }
            }
            else if (questionIndex == 2)
            {
                if (randNo < 4)
                {
                    textToSay = texts[0];
                }
                else if (randNo < 6)
                {
                    textToSay = texts[1];
                }
                else if (randNo < 7)
                {
                    textToSay = texts[3];
                }
            }
            else if (questionIndex == 3)
            {
                if (randNo < 2)
                {
                    textToSay = texts[2];
                }
                else if (randNo < 3)
                {
                    textToSay = texts[3];
                }
                else if (randNo < 4)
                {
                    textToSay = texts[1];
                }
            }
            else if (questionIndex == 4)
            {
                if (randNo < 5)
                {
                    textToSay = texts[4];
                }
                else if (randNo < 7)
                {
                    textToSay = texts[0];
                }
            }

            if (!string.IsNullOrEmpty(textToSay))
            {
                float time = UnityEngine.Random.Range(0.25f, 3f);
                StartCoroutine(WaitAndShowChatBalloonForAI(textToSay, time));
            }
        }
        else
        {
            // Here the computer asks the phrase at questionIndex itself after 0.25 to 1 s, with no
            // random skip; an index at or beyond the child count throws.
            float time = UnityEngine.Random.Range(0.25f, 1f);

            StartCoroutine(WaitAndShowChatBalloonForAI(texts[questionIndex], time));
        }
    }

    /// <summary>
    /// Overwrites questionIndex. The computer's balloon fade does not call AITalk, so nothing
    /// answers this automatically.
    /// </summary>
    public void AIQuestion(int index)
    {
        questionIndex = index;

        AITalk(false);
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a time scale of zero holds the balloon back until the
    /// scale is restored.
    /// </summary>
    IEnumerator WaitAndShowChatBalloonForAI(string text, float time)
    {
        yield return new WaitForSeconds(time);

        ShowChatBalloon(false, text);
    }

    #endregion
}
