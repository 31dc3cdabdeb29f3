/*
 * Wraps Heyzap ads with a timer gate: interstitials show only once timeCheck is true, which an
 * Invoke sets 120 s after start, 90 s after each interstitial and 120 s after a rewarded video.
 * Rewarded videos are fetched on game start, and a completed view grants 75 coins and logs
 * analytics events. The first instance persists across scenes and later copies are destroyed.
 */
using UnityEngine;
using Heyzap;
using GameAnalyticsSDK;
using Facebook.Unity;

public class adController : MonoBehaviour {
		
		[HideInInspector]
		public static  adController current;
		int gameStartCounter;
		
		bool timeCheck;
		
		/// <summary>
		/// Delays in seconds, passed to Invoke through timeCheckStart.
		/// </summary>
		int startGameDelayTime = 120;
		int ad2adDelayTime = 90;
		int afterIncentivizedDelay = 120;
		
		[HideInInspector]
		public bool showAds = true;
        
		#region Singleton
	    private static adController myInstance = null;


		
		public static adController Instance
		{
			get
			{
				if(myInstance == null)
				{
					myInstance = FindObjectOfType(typeof(adController)) as adController;
				}
				//If still null, create a new one
				if (myInstance == null)
				{					
					GameObject obj = new GameObject("adController");
					myInstance     = obj.AddComponent(typeof(adController)) as adController;
				}
				return myInstance;
			}

		}
		
		
		#endregion
		
		/// <summary>
		/// Static, so a copy loaded with a later scene sees the flag and destroys itself at once;
		/// current points at the kept instance.
		/// </summary>
		private static bool spawned = false;
		void Awake() 
        {
            if (spawned == false) 
            {
                spawned = true;
                DontDestroyOnLoad(gameObject);
				current = this;
            } 
            else 
            {
                DestroyImmediate(gameObject);
            }

		}
		
		void Start () {
			
			// With showAds off, the SDK starts without automatic fetching and no timer runs, so
			// timeCheck stays false and showAd shows nothing.
			if(showAds){
			Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
			timeCheckStart(startGameDelayTime); 
			}
			else{
			Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);
			}
			
			// Incentivized Callback    		
            HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag)
            {
                if ( adState.Equals("incentivized_result_complete") ) {
                    // The user has watched the entire video and should be given a reward.
					onIncentivizedAdSuccess();

                }
                if ( adState.Equals("incentivized_result_incomplete") ) {
                    // The user did not watch the entire video and should not be given a
                    // reward.
                }
            };
			
		HZIncentivizedAd.SetDisplayListener( listener );	
	}
		
		// State Control
		
		public void onGameStart(){
			fetchIncentivizedAd();
		}
		
		/// <summary>
		/// Closes the gate and restarts its timer; CancelInvoke drops any pending activation, so
		/// only the latest delay counts.
		/// </summary>
		public void timeCheckStart(int delayTime)
		{
			timeCheck = false;
			CancelInvoke("timeCheckActivate");
			Invoke("timeCheckActivate", delayTime);
			
		}
		
		void timeCheckActivate(){
			timeCheck = true;
		}
		
		public void showAd()
		{

		  if (timeCheck && showAds)
		
		  {
		
			// Show Regular
			HZInterstitialAd.Show();
			GameAnalytics.NewDesignEvent("NormalAddShowed");
			FB.LogAppEvent("NormalAddShowed");
			timeCheckStart(ad2adDelayTime);
		
		  }
		
		}
		
		#region Incentivized Ad		
        public void fetchIncentivizedAd()
        {
        if (!HZIncentivizedAd.IsAvailable())
        HZIncentivizedAd.Fetch();
        }
		

        public bool isIncentivizedAvailable()
        {
            return HZIncentivizedAd.IsAvailable();
        }

        public void showIncentivizedAd()
        {
            if(HZIncentivizedAd.IsAvailable()) {
                HZIncentivizedAd.Show();

				GameAnalytics.NewDesignEvent("IncentivizedAddShowed");
				FB.LogAppEvent("IncentivizedAddShowed");
			}
        }
		#endregion

        #region ad_success
        public void onIncentivizedAdSuccess()
		{
			timeCheckStart(afterIncentivizedDelay);
			// Adds 75 to the stored coins, updates the MenuController coin text, and the restart
			// above keeps an interstitial from following the reward for 120 s.
			PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") + 75);
			MenuController.Instance.coinText.text = PlayerPrefs.GetInt("Coin").ToString();
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins", 75f, "KillAppInGameBet",
				"CoinInGame");
			GameAnalytics.NewDesignEvent("FreeCoinEarned");
		}
        #endregion
		
	}
