/*
 * Checks how LinkManager reacts to the page address. It hides the logo on a hidden host, refuses
 * links on hosts outside the site lock and on blocked hosts, and fills [DOMAIN] with the page
 * host. Page rebuilds the scene for a given address and runs its first frame, where the logo is
 * switched off.
 */
using UnityEngine;
using Xunit;

public class LinkTests : SceneTest
{
	static void Page(string url)
	{
		Scene(true, url);
		PlayerLoop.Run(0);
	}

	static bool LogoOn { get { return ALRORIOSingleton<LinkManager>.I.HideSiteElement[0].enabled; } }

	[Fact]
	public void StartSwitchesOffLogoOnHiddenHost()
	{
		Assert.True(LogoOn);
		Page("https://hidden.example/games/parking");
		Assert.False(LogoOn);
	}

	[Fact]
	public void OpenLinkKeepsSiteLockAndPutsPageHostIntoDomain()
	{
		Play("LinkManager MoreGames", "LinkManager Preloader");
		Assert.Contains("Analytics: MoreGamesPressed", Output);
		Assert.Contains("OpenURL https://games.example/more?from=games.example", Output);
		Assert.Contains("OpenURL https://games.example/preloader", Output);
		Page("https://copycat.example/parking");
		// copycat.example is not in the site lock, so nothing opens. With an empty address the
		// host becomes localhost, and an emptied site-lock list lets any link through.
		Play("LinkManager OpenLink https://a.example/[DOMAIN]");
		Assert.DoesNotContain("a.example", Output);
		Page("");
		Play("LinkManager OpenLink https://a.example/[DOMAIN]");
		Assert.Contains("OpenURL https://a.example/localhost", Output);
		Page("https://copycat.example/parking");
		ALRORIOSingleton<LinkManager>.I.SiteLockURL = new string[0];
		Play("LinkManager OpenLink https://b.example/");
		Assert.Contains("OpenURL https://b.example/", Output);
	}

	[Fact]
	public void LogoLinksDoNothingOnHiddenHost()
	{
		Play("LinkManager ClickedLogo", "LinkManager ClickedIdNetLogo", "LinkManager ClickedLoadingScreen");
		// Removing carriage returns lets the newline prove that nothing is appended to the logo
		// URL.
		Assert.Contains("OpenURL https://games.example/\n", Output.Replace("\r", ""));
		Assert.Contains("OpenURL https://id.example/", Output);
		Assert.Contains("OpenURL https://games.example/loading", Output);
		Page("https://games.example.hidden.example/");
		int before = Output.Length;
		Play("LinkManager ClickedLogo", "LinkManager ClickedIdNetLogo", "LinkManager ClickedLoadingScreen");
		Assert.DoesNotContain("OpenURL", Output.Substring(before));
	}

	[Fact]
	public void SocialLinksSkipSiteLockButNotBlockedAddresses()
	{
		Page("https://copycat.example/parking");
		// Social links open even on a host outside the site lock, yet open nothing on
		// publisher.example.
		Play("LinkManager ClickedFaceBook", "LinkManager ClickedTwitter");
		Assert.Contains("OpenURL https://social.example/parking", Output);
		Assert.Contains("OpenURL https://short.example/parking", Output);
		Page("https://publisher.example/parking");
		int before = Output.Length;
		Play("LinkManager ClickedFaceBook", "LinkManager ClickedTwitter");
		Assert.DoesNotContain("OpenURL", Output.Substring(before));
	}
}
