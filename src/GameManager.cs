/*
 * Drives the round lifecycle of the car game. Start disables input, shows the ad banner and
 * schedules a startup interstitial. StartGame or RestartGame load the selected level and set
 * inGame, and OnWin, OnFail and StopGame clear inGame, show the banner and pick a result screen.
 * Each of these events is broadcast to the enabled IGameListener components on active objects,
 * which a scene scan gathers afresh on every call. inGame and playerEnabled together gate player
 * input through PlayerEnabled, and Update shows the car's forward speed while a round runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : ALRORIOSingleton<GameManager>
{

	/// <summary>
	/// Single-bit layer masks for layers 8 to 15. For example, LM_PLAYER is 1 &lt;&lt; 10 = 1024.
	/// They can be OR-ed together and split back into layer indices with FromInt.
	/// </summary>
	public const int LM_NGUI = 1 << 8;
	public const int LM_MAP_FLOOR = 1 << 9;
	public const int LM_PLAYER = 1 << 10;
	public const int LM_VEHICLE = 1 << 11;
	public const int LM_MAP_OBSTACLE = 1 << 12;
    public const int LM_POWER_UP = 1 << 13;
    public const int LM_TARGET_SPOT = 1 << 14;

    public const int LM_PLAYER_BODY = 1 << 15;

	private BC _bcEndRoundCheck;
	private BC _bcRoundStart;

	[TooltipAttribute("This is the label we use within P_Hud\n if this is not on you will find it there")]
	public MenuText SpeedMeterLabel;
	public bool ShowSpeedMeeter = true;
	public bool ShowFireOnFail = false;
	[HideInInspector]
	public bool inGame;
	private bool playerEnabled;
	/// <summary>
	/// True only while both the stored flag and inGame are set, so clearing inGame in StopGame,
	/// OnWin or OnFail blocks input even when playerEnabled is still true.
	/// </summary>
	[HideInInspector] public bool PlayerEnabled
	{
		get { return playerEnabled && inGame; }
		set { playerEnabled = value; }
	}

	[Header("Player health")]
	public int PlayerHealth = 300;
	public bool ShowHealthBar = true;
		
	public bool ShowBumpingText = true;
	public bool AddTimeOnBump = true;
	public float BumpingTime = 10;
	public float DamageHealthFactor = 0.75f;

	public float MinDamage = 0.1f;
	public float TimeBetweenDamage = 1 * 3;

	void Start()
	{
		// Input starts off, so the car cannot be driven before a round is started.
		DisablePlayer();
        StartCoroutine(showInterstitialDelayed());
		
		ALRORIOSingleton<AnalyticsManager>.I.Init();

		// SpeedMeterLabel is dereferenced here, so it must be assigned whenever the meter is
		// hidden.
		if(!ShowSpeedMeeter)
		{
			//Disable the speed counter text
			SpeedMeterLabel.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Shows the banner at once, and shows the interstitial three seconds later only when
    /// InterstitialOnStartup is set.
    /// </summary>
    private IEnumerator showInterstitialDelayed()
    {
        ALRORIOSingleton<AdManager>.I.ShowBanner();
        if (ALRORIOSingleton<AdManager>.I.InterstitialOnStartup)
        {
            yield return new WaitForSeconds(3);
            ALRORIOSingleton<AdManager>.I.DisplayInterstitial();
        }
    }
    

	/// <summary>
	/// StartGame and RestartGame differ only in the analytics call and the listener callback. Both
	/// hide the banner, load the selected level and finish with resetDamage.
	/// </summary>
	public void StartGame()
	{
		inGame = true;
        ALRORIOSingleton<AdManager>.I.HideBanner();
		ALRORIOSingleton<P_Levels>.I.DoLoadSelectedLevel();

		ALRORIOSingleton<AnalyticsManager>.I.OnStart();

		foreach (IGameListener gl in allGameListeners())
		{
			gl.GameStart();
		}

		resetDamage();
	}

	public void RestartGame()
	{
		inGame = true;
        ALRORIOSingleton<AdManager>.I.HideBanner();
        ALRORIOSingleton<P_Levels>.I.DoLoadSelectedLevel();

		ALRORIOSingleton<AnalyticsManager>.I.OnRestart();

		foreach (IGameListener gl in allGameListeners())
		{
			gl.GameRestart();
		}

		resetDamage();
	}

	/// <summary>
	/// Calls DoBounce on the player's CarDamage when that component exists and is enabled; a car
	/// without it is left untouched.
	/// </summary>
	void resetDamage()
	{
		var health = ALRORIOSingleton<ReferenceManager>.I.player.GetComponent<CarDamage>();
		if(health != null && health.enabled)
		{
			health.DoBounce();
		}
	}

	public void StopGame()
	{
		inGame = false;
		PlayerEnabled = false;
        ALRORIOSingleton<AdManager>.I.ShowBanner();

		foreach (IGameListener gl in allGameListeners())
		{
			gl.GameStopped();
		}
	}
	
	/// <summary>
	/// Builds a new list on each call by scanning every GameObject, so listeners added or enabled
	/// since the last event are included. Objects inactive in the hierarchy and disabled components
	/// are skipped, and callers iterate this snapshot rather than the scene.
	/// </summary>
	private List<IGameListener> allGameListeners()
	{
		var allListerners = new List<IGameListener>();

		var objects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		foreach (GameObject go in objects)
		{
			if (!go.activeInHierarchy) continue;

			var listeners = go.GetComponents<IGameListener>();
			foreach (var gameListener in listeners)
			{
				if (gameListener != null && gameListener.enabled == true)
				{
					allListerners.Add(gameListener);
				}
			}
		}

		return allListerners;
	}

	/// <summary>
	/// Runs only in an online session. SendLevelScore saves the previous best under the _OLD key
	/// and returns the new best, and SendGlobalScore reads that key, so the two calls must stay in
	/// this order.
	/// </summary>
	private void CalculateUserScore()
	{
		if (IdNetManager.IsEnabled() && IdNetManager.I.IsOnlineGame())
		{
			int newLevelScore = IdNetManager.I.SendLevelScore(ALRORIOSingleton<P_Levels>.I.CurrentLevelNum, ALRORIOSingleton<ReferenceManager>.I.scoreSystem.totalScore);
			
			IdNetManager.I.SendGlobalScore(ALRORIOSingleton<P_Levels>.I.CurrentLevelNum, newLevelScore);

			int unlockedLevelCount = ALRORIOSingleton<P_Levels>.I.GetUnlockedLevelCount();
			IdNetManager.I.SendUnlockedLevelCount(unlockedLevelCount);
		}
	}
	
	public void OnWin()
	{
		inGame = false;
        ALRORIOSingleton<AdManager>.I.ShowBanner();

        if (ALRORIOSingleton<AdManager>.I.IsInterstitialOnWin())
        {
            ALRORIOSingleton<AdManager>.I.DisplayInterstitial();
        }
		
		ALRORIOSingleton<AnalyticsManager>.I.OnLevelWin();

		// The score is worked out before OnLevelComplete and CalculateUserScore, because
		// CalculateUserScore reads scoreSystem.totalScore.
		ALRORIOSingleton<ReferenceManager>.I.scoreSystem.ScoreWorkOutNew();

		// When OnLevelComplete returns true, the completion screen is shown. Otherwise the screen
		// depends on the session: an online session gets the IdNet score and rank screens, an
		// enabled but offline one gets the guest screen, and without an IdNetManager the plain
		// ScoreScreen is shown.
		if(ALRORIOSingleton<P_Levels>.I.OnLevelComplete())
		{	
			CalculateUserScore();
			SoundManager.Instance.PlayGameCompleted();

			ALRORIOSingleton<FinalScoreScreen>.I.UpdateGUI();
			Menu.Instance.Activate("GameCompleteScreen");
			
		}	
		else
		{
			CalculateUserScore();

			SoundManager.Instance.PlayGameWin();

			if (IdNetManager.IsEnabled() && IdNetManager.I.IsOnlineGame())
			{
				ALRORIOSingleton<IdNetScoreScreen>.I.UpdateGUI();
				ALRORIOSingleton<IdNetRankScoreScreen>.I.UpdateGUI();
				Menu.Instance.Activate("ScoreScreenIdNet");
			}
			else if (IdNetManager.IsEnabled() && !IdNetManager.I.IsOnlineGame())
			{
				ALRORIOSingleton<GuestScoreScreen>.I.UpdateGUI();
				Menu.Instance.Activate("ScoreScreenGuest");
			}
			else
			{
				ALRORIOSingleton<ScoreScreen>.I.UpdateGUI();
				Menu.Instance.Activate("ScoreScreen");
			}
		}

		// Input, the parking checker and the player are reset after the screen is chosen.
		// Listeners then get GameWon followed by GameStopped.
		this.DisablePlayer();
		ALRORIOSingleton<ParkingChecker>.I.enabled = false;

		ALRORIOSingleton<P_Levels>.I.ResetPlayer();

		foreach (IGameListener gl in allGameListeners())
		{
			gl.GameWon();
			gl.GameStopped();
		}
	}
	
	public void OnFail()
	{
		inGame = false;
        ALRORIOSingleton<AdManager>.I.ShowBanner();
        
        if (ALRORIOSingleton<AdManager>.I.IsInterstitialOnFailed())
        {
            ALRORIOSingleton<AdManager>.I.DisplayInterstitial();
        }
		
		ALRORIOSingleton<AnalyticsManager>.I.OnLevelFailed();
		
		SoundManager.Instance.PlayGameFail();
		ALRORIOSingleton<GameManager>.I.DisablePlayer();
		
		Menu.Instance.Activate("FailedScreen");

		// ShowFireOnFail turns on the player's fire object. Listeners then get GameFailed followed
		// by GameStopped.
		if(ShowFireOnFail)
			ALRORIOSingleton<ReferenceManager>.I.player.fire.SetActive(true);


		foreach (IGameListener gl in allGameListeners())
		{
			gl.GameFailed();
			gl.GameStopped();
		}
	}

	/// <summary>
	/// This is a coroutine, so it runs only when started with StartCoroutine. Input is off for one
	/// second and then restored, and one second after that listeners get GamePickup and then
	/// GameStopped.
	/// </summary>
	public IEnumerator OnPickup()
	{
		DisablePlayer();
		
		ALRORIOSingleton<AnalyticsManager>.I.OnPickup();
		
		ALRORIOSingleton<PickupText>.I.ShowPickup();
		
		SoundManager.Instance.PlayGamePickup();
		
		yield return new WaitForSeconds(1);
		
		EnablePlayer();
		
		yield return new WaitForSeconds(1);

		foreach (IGameListener gl in allGameListeners())
		{
			gl.GamePickup();
			gl.GameStopped();
		}
	}

	/// <summary>
	/// Returns the indices of the set bits from 0 to 31, lowest first. For example, LM_PLAYER |
	/// LM_VEHICLE = 3072 gives [10, 11], 0 gives an empty list, and a negative number includes 31.
	/// </summary>
	public List<int> FromInt(int num)
	{
		var lst = new List<int>();
		for (int i = 0; i < 32; ++i)
		{
			if ((num >> i & 1) == 1)
				lst.Add(i);
		}
		return lst;
	}

	/// <summary>
	/// Disable the player from being input controlled
	/// </summary>
	public void DisablePlayer()
	{
		PlayerEnabled = false;
		// MinuteCounter is switched together with the input flag, here and in EnablePlayer.
		ALRORIOSingleton<MinuteCounter>.I.enabled = false;
	}
	
	/// <summary>
	/// Enable the player to be input controlled
	/// </summary>
	public void EnablePlayer()
	{
		PlayerEnabled = true;
		ALRORIOSingleton<MinuteCounter>.I.enabled = true;
	}

	public void Update()
	{
		if(inGame && ShowSpeedMeeter) 
		{
			GameObject playerCar = ALRORIOSingleton<ReferenceManager>.I.player.gameObject;
			
			// The dot product of velocity with the car's forward axis gives the signed forward
			// speed in units per second. Multiplying by 3.6 turns metres per second into km/h, Abs
			// hides the sign when reversing, and the int cast truncates: 10.9 gives 39 km/h.
			float speed = Vector3.Dot(playerCar.GetComponent<Rigidbody>().velocity, playerCar.transform.forward);

			SpeedMeterLabel.Text = ( (int)Mathf.Abs( speed * 3.6f)) + " km/h";
		}
	}
}
