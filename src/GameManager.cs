/*
 * Keeps one persistent manager across scenes that holds saved progress and language, tracks the
 * game state and puts AdMob interstitials in front of scene loads. Awake loads prefs and keeps the
 * first instance, destroying later copies, and Start initialises ads and preloads a rewarded video
 * and an interstitial. LoadLevel stores the target chapter and level, then either shows an
 * interstitial, whose close handler calls LoadScene, or calls LoadScene directly. A rewarded video
 * grants a hint through PlayController and is reloaded on close, and the frame timer keeps
 * interstitials spaced apart.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

public enum GameState {
	inGame,
	mainMenu,
	gameMenu,
	gallery
}

public class GameManager : MonoBehaviour {

	public int chapter;
	public int level;
	private int nextChapter;
	private int nextLevel;
	public string language;

	/// <summary>
	/// Set by the first Awake; level scripts reach the manager's ads, prefs and loading through it.
	/// </summary>
	public static GameManager sharedInstance;
	public GameState currentGameState;

	public RewardBasedVideoAd rewardBasedVideo;
	public InterstitialAd interstitial;

	/// <summary>
	/// Seconds summed from Update frames; lastTimeInterstitial holds its value at the last shown
	/// interstitial, and LoadLevel compares the two.
	/// </summary>
	public float timer;
	public float lastTimeInterstitial;

	private const float TIME_WAIT_INTERSTITIAL = 90f;

    private void Awake () {
		LoadPrefs();
		if (sharedInstance == null) {
			sharedInstance = this;
			// Keeps the manager, its timer and its loaded ads alive across scene loads.
			DontDestroyOnLoad(gameObject);
		} else if (sharedInstance != this) {
			Destroy(gameObject);
		}
    }

	void Start () {
		string appId = "YOUR_ADMOB_APP_ID";
		MobileAds.Initialize(appId);
		this.rewardBasedVideo = RewardBasedVideoAd.Instance;		
		this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
		this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
		this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
		this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;		
		this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

		this.RequestRewardBasedVideo();
        this.RequestInterstitial();
		// Stops the device screen from dimming during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args) { }

	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args) { }

	public void HandleRewardBasedVideoRewarded(object sender, Reward args) {
        // Raised when the user earns the reward, placing one piece in the level currently running.
        PlayController.sharedInstance.executeHint();
    }

	public void HandleRewardBasedVideoClosed(object sender, EventArgs args) {
		// Loads another rewarded video so a later hint can be offered.
		this.RequestRewardBasedVideo();
	}

	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args) { }

	public void RequestRewardBasedVideo() {
		string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
		AdRequest request = new AdRequest.Builder().Build();
		this.rewardBasedVideo.LoadAd(request, adUnitId);
	}

    private void RequestInterstitial() {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        // A new InterstitialAd is built on every call; HandleOnAdClosed destroys the shown one
        // before calling this.
        this.interstitial = new InterstitialAd(adUnitId);
        this.interstitial.OnAdOpening += this.HandleOnAdOpened;
        this.interstitial.OnAdClosed += this.HandleOnAdClosed;
        AdRequest request = new AdRequest.Builder().Build();
        this.interstitial.LoadAd(request);
    }

    /// <summary>
    /// Closing destroys the shown interstitial, requests a fresh one and loads the pending scene
    /// stored by LoadLevel.
    /// </summary>
    public void HandleOnAdOpened(object sender, EventArgs args) { }

    public void HandleOnAdClosed(object sender, EventArgs args) {
        this.interstitial.Destroy();
        this.RequestInterstitial();
        this.LoadScene();
    }

	private void Update () {
		this.timer += Time.deltaTime;
	}    

    public void StartGame () {
		this.SetGameState(GameState.inGame);
    }

	public void LoadLevel (int chapter, int level, bool noAds = false) {
		this.nextChapter = chapter;
		this.nextLevel = level;
		// Example: with lastTimeInterstitial 0 and timer 95, 95 − 0 > 90 shows the ad and the
		// scene waits for its close; at timer 60, with noAds true or with no ad loaded, the scene
		// loads at once.
		if (this.interstitial.IsLoaded() && !noAds && this.timer - this.lastTimeInterstitial > GameManager.TIME_WAIT_INTERSTITIAL) {
			this.interstitial.Show();
			this.lastTimeInterstitial = this.timer;
		} else {
			this.LoadScene();
		}		
	}

	public void LoadScene () {
		// Chapter 3 level 1 sends the player to the main menu instead of a level scene; other
		// pairs build a name such as "2_3" for chapter 2 level 3.
		if (this.nextChapter == 3 && this.nextLevel == 1) {
			SceneManager.LoadScene("MenuPrincipal");
		} else {
			SceneManager.LoadScene(this.nextChapter + "_" + this.nextLevel);
		}
	}

	public void GoToMainMenu () {
		this.SetGameState(GameState.mainMenu);
		SceneManager.LoadScene("MenuPrincipal");
	}

	public void OpenGameMenu () {
		this.SetGameState(GameState.gameMenu);
	}

	public void GoToGallery () {
		this.SetGameState(GameState.gallery);
	}

	private void SetGameState (GameState newGameState) {
		// Only mainMenu has a side effect here, loading MenuPrincipal; the other states just
		// record the new value.
		switch(newGameState) {
			case GameState.inGame:
			break;
			case GameState.mainMenu:
				SceneManager.LoadScene("MenuPrincipal");
			break;
			case GameState.gameMenu:
			break;
			case GameState.gallery:
			break;
		}

		this.currentGameState = newGameState;
	}

	public void LoadPrefs () {
		this.chapter = PlayerPrefs.GetInt("chapter", 1);
		this.level = PlayerPrefs.GetInt("level", 1);
		this.language = PlayerPrefs.GetString("language", "Default");

		// With no stored language or a stored "Default", the device language name is used, e.g.
		// "Spanish", which Language matches against.
		if (this.language == "Default") {
			this.language = Application.systemLanguage.ToString();
		}
	}

	/// <summary>
	/// Progress only moves forward. The level is raised only within the saved chapter; a higher
	/// chapter resets the saved level to 1, so reaching chapter 2 level 3 from chapter 1 stores
	/// chapter 2 level 1.
	/// </summary>
	public void SaveStatusOnPrefs (int inputChapter, int inputLevel) {
		if (PlayerPrefs.GetInt("chapter", 1) == inputChapter && PlayerPrefs.GetInt("level", 1) < inputLevel) {
			PlayerPrefs.SetInt("level", inputLevel);
		}
		if (PlayerPrefs.GetInt("chapter", 1) < inputChapter) {
			PlayerPrefs.SetInt("chapter", inputChapter);
			PlayerPrefs.SetInt("level", 1);
		}
		// The language is written on every save, so a language taken from the device becomes the
		// stored value.
		PlayerPrefs.SetString("language", this.language);
	}

	/// <summary>
	/// Nested component that survives scene loads and plays its AudioSource, skipping Play when it
	/// is already playing so the track isn't restarted.
	/// </summary>
	public class MusicPlayer : MonoBehaviour {
		AudioSource _audioSource;
		void Awake () {
			DontDestroyOnLoad(transform.gameObject);
			_audioSource = GetComponent<AudioSource>();
		}

		public void PlayMusic () {
			if(_audioSource.isPlaying) return;
			_audioSource.Play();
		}

		public void StopMusic () {
			_audioSource.Stop();
		}
	}
} 
