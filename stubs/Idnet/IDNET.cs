// Stand-in for the id.net SDK (the sign-in, saved-data and leaderboard service): its entry point,
// its leaderboard entry and the receiver on the "IDNET" GameObject. Logins are answered from its
// dialog by Submit(nickname) or Cancel(); the server's store is a plain file in the working folder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Idnet
{
	using SampleClassLibrary;

	public class IDNET
	{
		static IDNET instance;
		public GameObject listener;
		public string appId;

		public static IDNET Instance()
		{
			return instance ?? (instance = new IDNET());
		}

		/// <summary>Keeps the listener and the app id, and makes the "IDNET" receiver when the scene has none.</summary>
		public void init(GameObject listener, string appId)
		{
			this.listener = listener;
			this.appId = appId;
			if (GameObject.Find("IDNET") == null)
			{
				new GameObject("IDNET").AddComponent<IdnetReceiver>();
			}
		}
	}
}

namespace com.dorriren.sync.model
{
	public class IdNetUser
	{
		public string nickname;
		public int points;
	}
}

namespace SampleClassLibrary
{
	using com.dorriren.sync.model;
	using Idnet;

	public class IdnetReceiver : MonoBehaviour
	{
		const string Board = "leaderboard/";
		FileStore server = new FileStore("IdnetServer.txt");
		bool autoLogin;

		IDNET sdk { get { return IDNET.Instance(); } }
		string nickname { get { return PlayerPrefs.GetString(sdk.appId + "nickname"); } }
		string userKey(string key) { return nickname + "/" + key; }
		void answer(string method, params object[] args) { sdk.listener.Broadcast(method, args); }

		void autologinIDNET()
		{
			if (PlayerPrefs.HasKey(sdk.appId + "sessionKey"))
			{
				autoLogin = true;
				answer("LoginSuccessfull");
			}
		}

		void login() { Debug.Log("id.net login dialog: waiting for Submit(nickname) or Cancel()"); }
		void register() { Debug.Log("id.net register dialog: waiting for Submit(nickname) or Cancel()"); }

		public void Submit(string nickname)
		{
			if (string.IsNullOrEmpty(nickname))
			{
				Cancel();
				return;
			}
			PlayerPrefs.SetString(sdk.appId + "sessionKey", Guid.NewGuid().ToString("N"));
			PlayerPrefs.SetString(sdk.appId + "nickname", nickname);
			autoLogin = false;
			answer("LoginSuccessfull");
		}

		public void Cancel() { answer("LoginUnsuccessfull"); }

		void submit(string[] keyValue) { server.Set(userKey(keyValue[0]), keyValue[1]); }
		void remove(string key) { server.Delete(userKey(key)); }

		void retrieve(string key)
		{
			string value;
			answer("DataRetrieved", key, server.TryGetValue(userKey(key), out value) ? value : "0", autoLogin);
		}

		void postscore(int points) { server.Set(Board + nickname, points.ToString()); }

		List<IdNetUser> board()
		{
			return server.Where(p => p.Key.StartsWith(Board))
				.Select(p => new IdNetUser { nickname = p.Key.Substring(Board.Length), points = int.Parse(p.Value) })
				.OrderByDescending(u => u.points).ToList();
		}

		void leaderboard()
		{
			Debug.Log("id.net leaderboard: " + string.Join(", ", board().Select(u => u.nickname + " " + u.points)));
		}

		void leaderboardapi() { answer("LoadLeaderBoardRequestFinished", board(), false); }
		void leaderboardfetch() { answer("LoadLeaderBoardRequestFinishedFetch", board(), false); }
	}
}
