/*
 * Opens external links from menu buttons, guarded by the address of the hosting page. Start stores
 * that address in hostName, or localhost when it is empty, and disables the HideSiteElement
 * controls when any HideSiteHost entry occurs in it. The logo, loading-screen and IdNet logo
 * handlers return early on the same HideSiteHost match. Every link except Facebook and Twitter
 * goes through OpenLink, which applies the SiteLockURL allow list and fills in [DOMAIN]; all host
 * tests there are substring matches.
 */
using System;
using UnityEngine;

public class LinkManager : ALRORIOSingleton<LinkManager>
{
    public string MoreGamesURL;
    public string MoreGamesURLios;
    public string MoreGamesURLandroid;

    public string PreloaderURL;
    public string LogoURL;
    public String LoadingScreenURL;
    public String FaceBookURL;
    public String TwitterURL;
    public String IdNetLogoURL;

    [TooltipAttribute("This is defined for site lock game where if site on which this game is hosted will not allow links if its different from the one in list")]
    public String[] SiteLockURL;

    public String[] HideSiteHost;
    public MenuControl[] HideSiteElement;

    /// <summary>
    /// Start sets this to the full page URL rather than only its host, so HideSiteHost and
    /// SiteLockURL entries are matched against the whole address.
    /// </summary>
    private String currentURL;
    private String hostName;

    [TooltipAttribute("This is the link that the player will be re-directed too IF the press yes, check code for an example")]
    public String RateURLandroid;

    [TooltipAttribute("This is the link that the player will be re-directed too IF the press yes")]
    public String RateURLios;
    
    void Start()
    {
        currentURL = Application.absoluteURL;
        Debug.Log("Absoulute URL: " + Application.absoluteURL);
        if (currentURL != null && !currentURL.Equals(string.Empty))
        {
            hostName = Application.absoluteURL;
        }
        else
        {
            hostName = "localhost";
        }

        if (HideSiteHost != null && HideSiteHost.Length > 0)
        {
            foreach (String host in HideSiteHost)
            {
                // Empty entries are skipped because every string contains the empty string, so
                // they would match any page. Each matching entry disables all the listed controls.
                if (!host.Equals(string.Empty))
                {
                    if (hostName.Contains(host))
                    {
                        if (HideSiteElement != null && HideSiteElement.Length > 0)
                        {
                            foreach (MenuControl mc in HideSiteElement)
                            {
                                if (mc != null)
                                {
                                    mc.enabled = false;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when the page matches a HideSiteHost entry, the same test that Start uses to
    /// hide controls.
    /// </summary>
    public void ClickedLoadingScreen()
    {
        if (HideSiteHost != null && HideSiteHost.Length > 0)
        {
            foreach (String host in HideSiteHost)
            {
                if (host != null && !host.Equals(string.Empty))
                {
                    if (hostName.Contains(host))
                    {
                        return;
                    }
                }
            }
        }
        OpenLink(LoadingScreenURL);
    }

    public void MoreGames()
    {
        // The analytics event is sent before OpenLink, so presses are counted even when the site
        // lock blocks the link.
        ALRORIOSingleton<AnalyticsManager>.I.OnMoreGamesPressed();
        OpenLink(MoreGamesURL);
    }

    /// <summary>
    /// Open a URL with open URL network. Also tests site.
    /// </summary>
    /// <param name="url"></param>
    public void OpenLink(String url)
    {
        // hostName is empty here only if Start has not run. In that case the host part of the page
        // URL is used, and hostName stays unset when the URL does not parse.
        if (hostName == null || hostName.Equals(string.Empty))
        {
            Uri uri;
            Uri.TryCreate(Application.absoluteURL, UriKind.Absolute, out uri);

            if (uri != null && uri.Host != null)
            {
                hostName = uri.Host;
                Debug.Log("Absoulute HOST: " + hostName);
            }
        }
        
        bool allowed = false;
        if (SiteLockURL != null && SiteLockURL.Length > 0)
        {
            foreach (String lockSite in SiteLockURL)
            {
                if (!lockSite.Equals(string.Empty))
                {
                    if (hostName.Contains(lockSite))
                    {
                        allowed = true;
                    }
                }
            }
        } else
        {
            allowed = true;
        }

        if (!allowed)
        {
            return;
        }

        // "[DOMAIN]" in the link is replaced by the host of the page, or by hostName when it is no URL.
        Uri page;
        url = url.Replace("[DOMAIN]", Uri.TryCreate(hostName, UriKind.Absolute, out page) ? page.Host : hostName);

        Application.OpenURL(url);
    }

    public void Preloader()
    {
        OpenLink(PreloaderURL);
    }

    public void ClickedIdNetLogo()
    {
        if (HideSiteHost != null && HideSiteHost.Length > 0)
        {
            foreach (String host in HideSiteHost)
            {
                if (host != null && !host.Equals(string.Empty))
                {
                    if (hostName.Contains(host))
                    {
                        return;
                    }
                }
            }
        }
        OpenLink(IdNetLogoURL);
    }

    public void ClickedLogo()
    {
        if (HideSiteHost != null && HideSiteHost.Length > 0)
        {
            foreach (String host in HideSiteHost)
            {
                if (host != null && !host.Equals(string.Empty))
                {
                    if (hostName.Contains(host))
                    {
                        return;
                    }
                }
            }
        }
        OpenLink(LogoURL);
    }
    public void ClickedFaceBook()
    {
        // Returns when the page address contains one of three fixed strings. This handler calls
        // Application.OpenURL directly, so SiteLockURL, HideSiteHost and [DOMAIN] do not apply.
        if (Application.absoluteURL.Contains("publisher.example") || Application.absoluteURL.Contains("https://www.flashgamelicense.com") || Application.absoluteURL.Contains("http://www.flashgamelicense.com"))
        {
            return;
        }
        Application.OpenURL(FaceBookURL);
    }
    public void ClickedTwitter()
    {
        // Uses the same fixed check and direct open as ClickedFaceBook.
        if (Application.absoluteURL.Contains("publisher.example") || Application.absoluteURL.Contains("https://www.flashgamelicense.com") || Application.absoluteURL.Contains("http://www.flashgamelicense.com"))
        {
            return;
        }
        Application.OpenURL(TwitterURL);
    }
}
