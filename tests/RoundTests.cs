/*
 * Plays rounds of the parking game through scripted commands and checks what each outcome shows,
 * stores and prints, and how it changes player control. Each test starts one frame into a freshly
 * built scene, so the banner and analytics from scene start are already in Output. The wait and
 * drive commands advance time and the car before GameManager events end the round.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : SceneTest
{
	static Player Car { get { return ALRORIOSingleton<ReferenceManager>.I.player; } }
	static bool Banner { get { return ALRORIOSingleton<AdManager>.I.BannerShown; } }

	[Fact]
	public void SceneStartShowsBannerAndInterstitialThreeSecondsLater()
	{
		Assert.False(Game.PlayerEnabled);
		Assert.True(Banner);
		Assert.Contains("Analytics: Init", Output);
		// The interstitial comes three seconds after start: it has not appeared at 2.8 seconds but
		// has by 3.0.
		Play("wait 2.8");
		Assert.DoesNotContain("interstitial", Output);
		Play("wait 0.2");
		Assert.Contains("Ad: interstitial shown", Output);
	}

	[Fact]
	public void SceneStartHidesSpeedLabelWhenSpeedMeterIsOff()
	{
		Scene();
		Game.ShowSpeedMeeter = false;
		ALRORIOSingleton<AdManager>.I.InterstitialOnStartup = false;
		Play("Menu Activate Hud", "wait 4");
		Assert.False(Shown("Speed"));
		Assert.DoesNotContain("interstitial", Output);
	}

	[Fact]
	public void StartGameLoadsSelectedLevelAndGivesControl()
	{
		// Health is set low first to show that StartGame resets it to 300; only the selected level
		// 0 is left active.
		Car.GetComponent<CarDamage>().Health = 5;
		Play("Menu Activate Hud", "GameManager StartGame");
		Assert.True(Game.inGame && Game.PlayerEnabled);
		Assert.False(Banner);
		Assert.Equal(new[] { true, false, false }, ALRORIOSingleton<P_Levels>.I.Levels.Select(l => l.activeSelf));
		Assert.Equal(300, Car.GetComponent<CarDamage>().Health);
		Assert.Contains("Analytics: Start", Output);
		Assert.Equal("0:00", Label("Time"));
	}

	[Fact]
	public void RestartGameSetsTheCounterBack()
	{
		Play("Menu Activate Hud", "GameManager StartGame", "wait 61");
		Assert.Equal("1:01", Label("Time"));
		Play("GameManager RestartGame");
		Assert.Equal("0:00", Label("Time"));
		Assert.Contains("Analytics: Restart", Output);
	}

	[Fact]
	public void StopGameTakesControlAndShowsBanner()
	{
		Play("GameManager StartGame", "GameManager StopGame");
		Assert.False(Game.inGame || Game.PlayerEnabled || !Banner);
	}

	[Fact]
	public void WinWithoutAccountShowsScoreScreen()
	{
		// Built without id.net, so the win takes the local path. Ten seconds cost ten points, 1000
		// − 10 = 990, and LocalCurrentLevelGui becomes 2.
		Scene(false);
		PlayerLoop.Run(0);
		Play("Menu Activate Hud", "GameManager StartGame", "drive 5", "wait 10", "GameManager OnWin");
		Assert.True(Shown("ScoreScreen") && !Shown("Hud"));
		Assert.Equal("990", Label("Score"));
		Assert.Equal(2, PlayerPrefs.GetInt("LocalCurrentLevelGui"));
		Assert.False(Game.PlayerEnabled || ALRORIOSingleton<ParkingChecker>.I.enabled);
		Assert.Equal(0, Car.GetComponent<Rigidbody>().velocity.z);
		// The interstitial, the win event and the win sound must come in this order.
		Assert.Contains("Ad: interstitial shown\nAnalytics: LevelWin\nSound: GameWin", Output.Replace("\r", ""));
	}

	[Fact]
	public void WinAsGuestShowsGuestScreenAndSendsNothing()
	{
		Play("GameManager StartGame", "GameManager OnWin");
		Assert.True(Shown("ScoreScreenGuest"));
		Assert.Equal("1000", Label("Score"));
		Assert.False(PlayerPrefs.HasKey("parkinglevel_0"));
	}

	[Fact]
	public void WinOfLastLevelShowsGameComplete()
	{
		ALRORIOSingleton<P_Levels>.I.LevelUnlockedCnt = 3;
		Play("Levels SelectLevel 2", "GameManager StartGame", "GameManager OnWin");
		Assert.True(Shown("GameCompleteScreen"));
		// On the last level the global score label stays empty.
		Assert.Equal("", Label("Global"));
		Assert.Contains("Sound: GameCompleted", Output);
	}

	[Fact]
	public void FailShowsFailedScreenAndFire()
	{
		Play("GameManager StartGame", "GameManager OnFail");
		Assert.True(Shown("FailedScreen") && Car.fire.activeSelf && Banner);
		Assert.Contains("Analytics: LevelFailed", Output);
		Assert.Contains("Sound: GameFail", Output);
	}

	[Fact]
	public void PickupTakesControlForOneSecond()
	{
		Play("Menu Activate Hud", "GameManager StartGame", "GameManager OnPickup");
		Assert.False(Game.PlayerEnabled);
		Assert.Equal("Pickup!", Label("Picked"));
		Play("wait 1");
		// Control returns after one second, while the label stays up for one more.
		Assert.True(Game.PlayerEnabled && Shown("Picked"));
		Play("wait 1");
		Assert.False(Shown("Picked"));
		Assert.Contains("Sound: GamePickup", Output);
	}

	[Fact]
	public void FromIntGivesBitPositions()
	{
		// Each set bit gives its position, so the player and vehicle masks give 10 and 11, zero
		// gives none, and -1 ends with bit 31.
		Assert.Equal(new[] { 10, 11 }, Game.FromInt(GameManager.LM_PLAYER | GameManager.LM_VEHICLE));
		Assert.Empty(Game.FromInt(0));
		Assert.Equal(31, Game.FromInt(-1).Last());
	}

	[Fact]
	public void PlayerCountsAsEnabledOnlyInARound()
	{
		// EnablePlayer starts the minute counter, but PlayerEnabled stays false until inGame is
		// set.
		Game.EnablePlayer();
		Assert.False(Game.PlayerEnabled);
		Assert.True(ALRORIOSingleton<MinuteCounter>.I.enabled);
		Game.inGame = true;
		Assert.True(Game.PlayerEnabled);
		Game.DisablePlayer();
		Assert.False(Game.PlayerEnabled || ALRORIOSingleton<MinuteCounter>.I.enabled);
	}

	[Fact]
	public void SpeedMeterShowsForwardSpeedInKmh()
	{
		Play("Menu Activate Hud", "GameManager StartGame", "drive 10.25");
		// 10.25 × 3.6 = 36.9 shows as 36, and driving backwards shows the same, so the fraction is
		// dropped and the sign ignored.
		Assert.Equal("36 km/h", Label("Speed"));
		Play("drive -10.25");
		Assert.Equal("36 km/h", Label("Speed"));
	}
}
