/*
 * Runs the game's scripts from the command line without Unity. Main sets the page address, calls
 * Build to create every object before any frame runs, and then prints the screen once the first
 * frame is done. Each input line goes to Play. Play either runs frames, sets the car's speed, or
 * passes the words to Click. Click finds a method by reflection, and Convert turns the remaining
 * words into its arguments. Named finds objects, including hidden ones. Show prints what is
 * visible after each line.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Does Unity's part for the game's scripts: builds the scene as its scene file would, takes the
/// page address as its argument, and plays the lines of standard input: "wait SECONDS" runs
/// frames, "drive M/S" sets the car's forward speed, and "Object Method args..." is a click.
/// After each line it runs a frame and prints the screen.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		// This is set before the first frame runs, so no Awake or Start sees the empty default
		// when an address is given.
		Application.absoluteURL = args.Length > 0 ? args[0] : string.Empty;
		Build(true);
		// Run(0) still runs one frame, which wakes and starts the behaviours of the active objects
		// before the first screen is printed.
		PlayerLoop.Run(0);
		Console.Write(Show());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				Play(line);
			}
			catch (Exception e)
			{
				// A failed line is reported and reading goes on. Reflection wraps a called
				// method's exception, so the inner exception's message is the one shown.
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			Console.Write(Show());
		}
		PlayerLoop.Quit();
	}

	/// <summary>The game's scene, with or without the online account, before its first frame.</summary>
	public static void Build(bool withIdNet)
	{
		// Objects from an earlier Build are marked destroyed and then compare equal to null. This
		// also makes ALRORIOSingleton look up its cached instance again.
		PlayerLoop.Clear();
		Add<AdManager>("AdManager");
		Add<AnalyticsManager>("AnalyticsManager");
		Add<Menu>("Menu");
		Add<MenuLoading>("MenuLoading");
		if (withIdNet)
		{
			Add<IdNetManager>("IdNetManager").MainApplicationId = "parking";
		}

		var sound = Add<SoundManager>("SoundManager");
		sound.GameCompleted = Add<AudioSource>("GameCompleted", sound);
		sound.GameWin = Add<AudioSource>("GameWin", sound);
		sound.GameFail = Add<AudioSource>("GameFail", sound);
		sound.GamePickup = Add<AudioSource>("GamePickup", sound);

		var player = Add<Player>("Player");
		player.gameObject.AddComponent<Rigidbody>();
		player.gameObject.AddComponent<CarDamage>();
		// Fire starts hidden under the player until a failed round shows it.
		player.fire = Make("Fire", player, false);
		var references = Add<ReferenceManager>("ReferenceManager");
		references.player = player;
		references.scoreSystem = Add<ScoreSystem>("ScoreSystem");
		var levels = Add<P_Levels>("Levels");
		// The three levels start inactive as children of Levels. DoLoadSelectedLevel activates
		// only the selected one.
		levels.Levels = new[] { "Level1", "Level2", "Level3" }.Select(n => Make(n, levels, false)).ToArray();
		Add<ParkingChecker>("ParkingChecker");

		var mainMenu = Add<MenuScreen>("MainMenu");
		var logo = Add<MenuControl>("Logo", mainMenu);
		Add<MenuControl>("IdNetLogo", mainMenu);
		// The Hud is built as a hidden screen, so it appears only after Menu.Activate("Hud").
		var hud = Screen<MenuScreen>("Hud");
		var game = Add<GameManager>("GameManager");
		game.SpeedMeterLabel = Add<MenuText>("Speed", hud);
		game.ShowFireOnFail = true;
		// MinuteCounter writes to the MenuText on its own GameObject, so it has to share the Time
		// label's object.
		Add<MenuText>("Time", hud).gameObject.AddComponent<MinuteCounter>();
		var pickup = hud.gameObject.AddComponent<PickupText>();
		// The Picked label starts inactive, and ShowPickup turns it on.
		pickup.Label = Add<MenuText>("Picked", hud, false);
		pickup.Label.Text = "Pickup!";
		Screen<MenuScreen>("FailedScreen");
		var score = Screen<ScoreScreen>("ScoreScreen");
		score.ScoreLabel = Add<MenuText>("Score", score);
		var guest = Screen<GuestScoreScreen>("ScoreScreenGuest");
		guest.ScoreLabel = Add<MenuText>("Score", guest);
		var idNetScore = Screen<IdNetScoreScreen>("ScoreScreenIdNet");
		idNetScore.ScoreLabel = Add<MenuText>("Score", idNetScore);
		idNetScore.BestLabel = Add<MenuText>("Best", idNetScore);
		idNetScore.GlobalScoreLabel = Add<MenuText>("Global", idNetScore);
		// The rank label sits on the same screen object, so activating ScoreScreenIdNet shows it
		// too.
		idNetScore.gameObject.AddComponent<IdNetRankScoreScreen>().RankLabel = Add<MenuText>("Rank", idNetScore);
		var final = Screen<FinalScoreScreen>("GameCompleteScreen");
		final.ScoreLabel = Add<MenuText>("Score", final);
		final.GlobalScoreLabel = Add<MenuText>("Global", final);

		var links = Add<LinkManager>("LinkManager");
		links.MoreGamesURL = "https://games.example/more?from=[DOMAIN]";
		links.PreloaderURL = "https://games.example/preloader";
		links.LogoURL = "https://games.example/";
		links.LoadingScreenURL = "https://games.example/loading";
		links.FaceBookURL = "https://social.example/parking";
		links.TwitterURL = "https://short.example/parking";
		links.IdNetLogoURL = "https://id.example/";
		links.SiteLockURL = new[] { "games.example", "localhost" };
		links.HideSiteHost = new[] { "hidden.example" };
		links.HideSiteElement = new[] { logo };
	}

	static GameObject Make(string name, Component parent = null, bool active = true)
	{
		var go = new GameObject(name);
		// A child is visible only while all its parents are active, so labels under a hidden
		// screen stay hidden.
		go.transform.parent = parent == null ? null : parent.transform;
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, Component parent = null, bool active = true) where T : Component, new()
	{
		return Make(name, parent, active).AddComponent<T>();
	}

	/// <summary>A hidden screen: a MenuScreen and T on one GameObject.</summary>
	static T Screen<T>(string name) where T : Component, new()
	{
		var screen = Make(name, null, false);
		screen.AddComponent<MenuScreen>();
		// For Screen<MenuScreen> the MenuScreen just added is returned, so no second one is added.
		// Any other T is added beside it.
		return screen.GetComponent<T>() ?? screen.AddComponent<T>();
	}

	/// <summary>Plays one line of input, then runs a frame.</summary>
	public static void Play(string line)
	{
		// Repeated spaces make no empty words. An empty or one-word line only runs a frame.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length > 1 && words[0] == "wait")
		{
			// This returns without the extra frame. "wait 1" runs 16 frames of 1/16 s, and "wait
			// 0" runs one.
			PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			return;
		}
		if (words.Length > 1 && words[0] == "drive")
		{
			// Parsing is culture-invariant, so "2.5" always means 2.5 m/s. A frame runs after
			// this.
			Named("Player").GetComponent<Rigidbody>().velocity = new Vector3(0, 0, float.Parse(words[1], CultureInfo.InvariantCulture));
		}
		else if (words.Length > 1)
		{
			Click(Named(words[0]), words[1], words.Skip(2).ToArray());
		}
		PlayerLoop.Run(0);
	}

	/// <summary>Calls a public method of a component of the object, as a button's click does.</summary>
	static void Click(GameObject target, string methodName, string[] args)
	{
		foreach (MonoBehaviour component in target.GetComponents<MonoBehaviour>())
		{
			// Only the name and the argument count are matched. Components are tried in the order
			// they were added, and the first match wins.
			MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			if (method != null)
			{
				var values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
				object result = method.Invoke(component, values);
				// A returned IEnumerator runs as a coroutine up to its first yield. Other non-null
				// results are printed, with lists joined by ", ". Void methods print nothing.
				if (result is IEnumerator routine)
				{
					component.StartCoroutine(routine);
				}
				else if (result != null)
				{
					Console.WriteLine(methodName + ": " + (result is IList list ? string.Join(", ", list.Cast<object>()) : result));
				}
				return;
			}
		}
		throw new ArgumentException("no method " + methodName + " with " + args.Length + " arguments on " + target.name);
	}

	static object Convert(string arg, Type type)
	{
		if (type == typeof(GameObject))
		{
			return Named(arg);
		}
		// This takes the first component of the named object that fits the parameter type, and
		// throws if there is none.
		if (typeof(Component).IsAssignableFrom(type))
		{
			return Named(arg).GetComponents<Component>().First(type.IsInstanceOfType);
		}
		// Other words are converted culture-invariantly, so "3" becomes an int and "true" becomes
		// a bool.
		return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
	}

	static GameObject Named(string name)
	{
		// Inactive objects are included, so hidden screens can be clicked. Names are not unique:
		// "Score" finds the first label made, the one under ScoreScreen.
		return ((GameObject[])Resources.FindObjectsOfTypeAll(typeof(GameObject))).FirstOrDefault(go => go.name == name)
			?? throw new ArgumentException("no object " + name);
	}

	/// <summary>The active screens with their labels, and the controls that are switched off.</summary>
	public static string Show()
	{
		var text = new StringBuilder();
		// Only active objects are found, so hidden screens and their labels are left out.
		foreach (MenuScreen screen in Object.FindObjectsOfType(typeof(MenuScreen)))
		{
			text.AppendLine("[" + screen.name + "]");
		}
		foreach (MenuText label in Object.FindObjectsOfType(typeof(MenuText)))
		{
			text.AppendLine("  " + label.name + ": " + label.Text);
		}
		// Disabled controls are listed even on hidden screens.
		foreach (MenuControl control in Resources.FindObjectsOfTypeAll(typeof(MenuControl)))
		{
			if (!control.enabled)
			{
				text.AppendLine("  off: " + control.name);
			}
		}
		return text.ToString();
	}
}
