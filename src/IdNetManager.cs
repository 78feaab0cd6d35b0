using com.dorriren.sync.model;
using System;
using System.Collections.Generic;
using SampleClassLibrary;
using Idnet;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class IdNetManager : MonoBehaviour
{
    /// <summary>
    /// Key names for the session key and the online-game flag. The code here always passes them
    /// through GetAppKey.
    /// </summary>
    public static class IdNetConstants
    {
        public static String FIELD_SESSION_KEY = "sessionKey";
        public static String FIELD_ONLINE_GAME = "realPlayer";
    }

    private GameObject IDNETObject;
	private GameObject parentMenuScreen;
    private String menuToShow;
	private AMenuControlListener MenuControlListener = null;

    private List<IdNetUser> idNetUsers;
    /// <summary>
    /// Ticks of the earliest moment at which the next leaderboard request may go out. The starting
    /// value 0 lets the first request through.
    /// </summary>
    private long timeCheck = 0;

    private IdNetRankScoreScreen rankScoreScreen;

	public string MainApplicationId = "YOUR_IDNET_APP_ID";
    public static IdNetManager I { get; private set; }

	private void Awake()
	{
		IDNET.Instance().init(gameObject, MainApplicationId);
		I = this;

        GameObject.Find("IDNET").SendMessage("autologinIDNET");
	}

    public static bool IsEnabled()
    {
        if (I == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Logged in means a session key is stored in PlayerPrefs for this app id. Returns false when
    /// no instance exists.
    /// </summary>
    public bool IsLogedIn()
    {
        if (IsEnabled())
        {
            return PlayerPrefs.HasKey(GetAppKey(IdNetConstants.FIELD_SESSION_KEY));
        }
        return false;
    }

    public Menu Menu { get; set; }

	
	/// <summary>
	/// Remembers which menu DataRetrieved should show after login and hides the calling screen.
	/// LoginUnsuccessfull shows that screen again, so it needs this method or OpenRegisterDialog to
	/// have run first.
	/// </summary>
	public void OpenLoginDialog(GameObject gameObject, String menuToShow)
    {
        this.menuToShow = menuToShow;
        parentMenuScreen = gameObject;
        parentMenuScreen.GetComponent<MenuScreen>().Active = false;
        IDNETObject = GameObject.Find("IDNET");
        IDNETObject.SendMessage("login");
    }

    public void LoginSuccessfull()
    {
        // Marks the session online, then asks for the stored level_count. The reply comes back
        // through DataRetrieved, which starts the per-level fetches.
        StartGame(true);
        IDNETObject = GameObject.Find("IDNET");
        IDNETObject.SendMessage("retrieve", GetAppKey("level_count"));
    }

    

    public void LoginUnsuccessfull()
    {
        parentMenuScreen.GetComponent<MenuScreen>().Active = true;
    }
    
    public void OpenRegisterDialog(GameObject gameObject)
    {
        parentMenuScreen = gameObject;
        parentMenuScreen.GetComponent<MenuScreen>().Active = false;
        IDNETObject = GameObject.Find("IDNET");
        IDNETObject.SendMessage("register");
    }

    public void OpenLeaderBoardDialog()
    {
        IDNETObject = GameObject.Find("IDNET");
        IDNETObject.SendMessage("leaderboard");
    }

    /// <summary>
    /// Stores 1 or 0 under the online-game key. IsOnlineGame treats a missing key as 0, which means
    /// offline.
    /// </summary>
    public void StartGame(bool isOnlineGame)
    {
        if (isOnlineGame)
        {
            PlayerPrefs.SetInt(GetAppKey(IdNetConstants.FIELD_ONLINE_GAME), 1);
        }
        else
        {
            PlayerPrefs.SetInt(GetAppKey(IdNetConstants.FIELD_ONLINE_GAME), 0);
        }
    }

    public bool IsOnlineGame()
    {
        if (PlayerPrefs.GetInt(GetAppKey(IdNetConstants.FIELD_ONLINE_GAME)) == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes the remote entries for levels 0 to 14 with their _OLD copies, plus the global score.
    /// It then wipes all PlayerPrefs but keeps the session key, nickname and leaderboard session
    /// key. "-1" marks an absent value, so a key whose stored value is the string -1 is not
    /// restored.
    /// </summary>
    public void ResetLevels()
    {
        IDNETObject = GameObject.Find("IDNET");
        
        for (int i = 0; i < 15; i++)
		{
            IDNETObject.SendMessage("remove", GetAppKey("level_"+i));
            IDNETObject.SendMessage("remove", GetAppKey("level_" + i + "_OLD"));
        }
        IDNETObject.SendMessage("remove", GetAppKey("global_score"));
        IDNETObject.SendMessage("remove", GetAppKey("global_score" + "_OLD"));

        string sessionKey = PlayerPrefs.GetString(GetAppKey(IdNetConstants.FIELD_SESSION_KEY), "-1");
        string nickname = PlayerPrefs.GetString(GetAppKey("nickname"), "-1");
        string leaderBoardSessionKey = PlayerPrefs.GetString(GetAppKey("leaderBoardSessionKey"), "-1");

        PlayerPrefs.DeleteAll();

        if (!sessionKey.Equals("-1"))
        {
            PlayerPrefs.SetString(GetAppKey(IdNetConstants.FIELD_SESSION_KEY), sessionKey);
        }

        if (!nickname.Equals("-1"))
        {
            PlayerPrefs.SetString(GetAppKey("nickname"), nickname);
        }

        if (!leaderBoardSessionKey.Equals("-1"))
        {
            PlayerPrefs.SetString(GetAppKey("leaderBoardSessionKey"), leaderBoardSessionKey);
        }

        // The unlocked count goes back to 1 only when a P_Levels instance exists.
        if (ALRORIOSingleton<P_Levels>.I != null)
        {
            ALRORIOSingleton<P_Levels>.I.LevelUnlockedCnt = 1;
        }
    }

    /// <summary>
    /// Clears all PlayerPrefs except LocalCurrentLevelGui, which has no prefix and is written back
    /// as 1 if it was absent.
    /// </summary>
    public void LogOff()
    {
        int levelCount = PlayerPrefs.GetInt("LocalCurrentLevelGui", 1);

        PlayerPrefs.DeleteAll();

        PlayerPrefs.SetInt("LocalCurrentLevelGui", levelCount);
    }

    /// <summary>
    /// Always submits the new score remotely but keeps the best one locally, saving the previous
    /// best under the _OLD key first. With 500 stored, a score of 700 stores and returns 700, while
    /// a score of 300 keeps and returns 500; both cases set _OLD to 500.
    /// </summary>
    public int SendLevelScore(int currentLevelNum, int levelScore)
    {
        string[] keyval = new string[2];

        keyval[0] = GetAppKey("level_" + currentLevelNum);
        keyval[1] = levelScore.ToString();

        IDNETObject = GameObject.Find("IDNET");
        IDNETObject.SendMessage("submit", keyval);

        int oldLevelScore = PlayerPrefs.GetInt(keyval[0], 0);
        PlayerPrefs.SetInt(keyval[0] + "_OLD", oldLevelScore);

        if (levelScore > oldLevelScore)
        {
            PlayerPrefs.SetInt(keyval[0], levelScore);
            return levelScore;
        }
        return oldLevelScore;
    }

    /// <summary>
    /// Adds to the global score only the gain over the previous best that SendLevelScore saved.
    /// With _OLD 500, best 700 and global 1200, the gain is 200: global_score_OLD becomes 1200, and
    /// 1400 is stored, posted and submitted. With no gain, the unchanged total is sent again.
    /// </summary>
    public void SendGlobalScore(int currentLevelNum, int levelScore)
    {
        int oldLevelScore = PlayerPrefs.GetInt(GetAppKey("level_" + currentLevelNum + "_OLD"), 0);
        int oldGlobalScore = PlayerPrefs.GetInt(GetAppKey("global_score"), 0);

        levelScore = levelScore - oldLevelScore;

        PlayerPrefs.SetInt(GetAppKey("global_score" + "_OLD"), oldGlobalScore);

        oldGlobalScore = oldGlobalScore + levelScore;

        PlayerPrefs.SetInt(GetAppKey("global_score"), oldGlobalScore);

        IDNETObject = GameObject.Find("IDNET");
        IDNETObject.SendMessage("postscore", oldGlobalScore);

        string[] keyvalGlobalScore = new string[2];

        keyvalGlobalScore[0] = GetAppKey("global_score");
        keyvalGlobalScore[1] = oldGlobalScore + string.Empty;

        IDNETObject = GameObject.Find("IDNET");
        IDNETObject.SendMessage("submit", keyvalGlobalScore);
    }

    public void SendUnlockedLevelCount(int unlockedLevelCount)
    {
        string[] keyval = new string[2];

        keyval[0] = GetAppKey("level_count");
        keyval[1] = unlockedLevelCount.ToString();

        IDNETObject = GameObject.Find("IDNET");
        IDNETObject.SendMessage("submit", keyval);
    }
    
    /// <summary>
    /// Handles one retrieved key/value pair in one of three ways: the level_count reply; any other
    /// key that arrives before OnlineCurrentLevelGui is stored; or a score, which is saved as an
    /// int under its key. int.Parse throws when the value is not a whole number.
    /// </summary>
    public void DataRetrieved(String key, String value, bool isAutoLogedIn)
    {
        if (key.Equals(GetAppKey("level_count")))
        {
            
            int levelCount = int.Parse(value);
            // Because OnlineCurrentLevelGui is stored before the fetches below, their replies fall
            // into the last branch and get saved.
            PlayerPrefs.SetInt(GetAppKey("OnlineCurrentLevelGui"), levelCount);

            // Requests level_0 up to one below the count, each with its _OLD copy. A count of 3
            // asks for levels 0, 1 and 2.
            for (var i = 0; i < levelCount; i++)
            {
                IDNETObject = GameObject.Find("IDNET");
                IDNETObject.SendMessage("retrieve", GetAppKey("level_" + i));
                IDNETObject.SendMessage("retrieve", GetAppKey("level_" + i + "_OLD"));
            }

            IDNETObject = GameObject.Find("IDNET");
            IDNETObject.SendMessage("retrieve", GetAppKey("global_score"));

            // Level data is reloaded only for a reply that did not come from autologin.
            if (ALRORIOSingleton<P_Levels>.I != null && !isAutoLogedIn)
            {
                ALRORIOSingleton<P_Levels>.I.LoadLevelsData();
            }

            // Without a Menu, and outside autologin, the loading menu is started. Otherwise the
            // IdNet score screens are refreshed when ScoreScreenIdNet is the target, and
            // menuToShow is opened when it is set.
            if (Menu == null && !isAutoLogedIn)
            {
                MenuLoading.Instance.Load();
            }
            else
            {
                if (menuToShow != null && menuToShow.Equals("ScoreScreenIdNet"))
                {
                    ALRORIOSingleton<IdNetScoreScreen>.I.UpdateGUI();
                    ALRORIOSingleton<IdNetRankScoreScreen>.I.UpdateGUI();
                }

                if (menuToShow != null)
                {
                    Menu.Activate(menuToShow);
                }
            }

            
        }
        else if (PlayerPrefs.GetInt(GetAppKey("OnlineCurrentLevelGui"), -1) == -1)
        {
            // Reached when a key other than level_count arrives before any level count is stored.
            // Nothing is saved, and levels and menus load as in the first branch.
            if (ALRORIOSingleton<P_Levels>.I != null && !isAutoLogedIn)
            {
                ALRORIOSingleton<P_Levels>.I.LoadLevelsData();
            }

            if (Menu == null && !isAutoLogedIn)
            {
                MenuLoading.Instance.Load();
            }
            else
            {
                Menu.Activate(menuToShow);
            }
        }
        else
        {
            int levelScore = int.Parse(value);
            PlayerPrefs.SetInt(key, levelScore);
        }
    }

    /// <summary>
    /// Allows at most one request per 20 seconds. Inside that window, the given listener gets the
    /// cached list, which is null before the first result, and failed=false.
    /// </summary>
    public void LoadLeaderBoardRequest(AMenuControlListener menuControlListener)
    {
        DateTime dt = DateTime.Now;
        if (timeCheck < dt.Ticks)
        {
            // timeCheck moves 20 seconds past now. Only the latest listener is kept, and
            // LoadLeaderBoardRequestFinished answers it.
            dt = dt.AddSeconds(20);
            timeCheck = dt.Ticks;
            MenuControlListener = menuControlListener;
            IDNETObject = GameObject.Find("IDNET");
            StartCoroutine("openLeaderBoardAip");
        }
        else
        {
            menuControlListener.ResultListener(idNetUsers, false);   
        }
    }

    public void openLeaderBoardAip()
    {
        IDNETObject = GameObject.Find("IDNET");
        IDNETObject.SendMessage("leaderboardapi");
    }


    public void LoadLeaderBoardRequestFinished(List<IdNetUser> idNetUsers, bool failed)
    {
        // Caches the list so calls within the 20-second window get it, then answers the listener
        // saved by LoadLeaderBoardRequest.
        this.idNetUsers = idNetUsers;
        MenuControlListener.ResultListener(idNetUsers, failed);
    }

    public void LoadLeaderBoardRequestFinishedFetch(List<IdNetUser> idNetUsers, bool failed)
    {
        rankScoreScreen.ReceiveIdNetUserList(idNetUsers);
    }

    public void LoadLeaderBoardList()
    {
        // rankScoreScreen is set before the fetch is sent, because
        // LoadLeaderBoardRequestFinishedFetch passes the list to it and ignores the failed flag.
        rankScoreScreen = ALRORIOSingleton<IdNetRankScoreScreen>.I;
        IDNETObject = GameObject.Find("IDNET");
        IDNETObject.SendMessage("leaderboardfetch");
    }

    /// <summary>
    /// Plain concatenation with no separator: id abc with key level_3 gives abclevel_3. As a
    /// result, appending _OLD to a prefixed key gives the same string as prefixing the whole name.
    /// </summary>
    public string GetAppKey(string key)
    {
        return MainApplicationId + key;
    }

    void OnApplicationQuit()
    {
        // Deletes this app id's FIRST_LAUNCH key when the application quits.
        PlayerPrefs.DeleteKey(GetAppKey("FIRST_LAUNCH"));
    }
}
