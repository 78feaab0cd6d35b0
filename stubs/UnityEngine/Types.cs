// Stand-in for the Unity engine: its value types, services and inspector attributes. Only what
// the game's scripts call; PlayerPrefs are kept in a plain file in the working folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// This only prints the source's name, whereas Unity plays its clip.
		/// </summary>
		public void Play() { Debug.Log("Sound: " + name); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		/// <summary>The address of the page that hosts the game; the host sets it.</summary>
		public static string absoluteURL = string.Empty;

		/// <summary>
		/// This prints the address, whereas Unity opens it in a browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		/// <summary>
		/// This only prints the name. Unlike Unity, no scene is loaded and the current objects
		/// stay.
		/// </summary>
		public static void LoadLevel(string name) { Debug.Log("LoadLevel " + name); }
	}

	public static class PlayerPrefs
	{
		static FileStore prefs = new FileStore("PlayerPrefs.txt");

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return prefs.ContainsKey(key) && int.TryParse(prefs[key], out value) ? value : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "")
		{
			return prefs.ContainsKey(key) ? prefs[key] : defaultValue;
		}
		public static void SetInt(string key, int value) { prefs.Set(key, value.ToString()); }
		public static void SetString(string key, string value) { prefs.Set(key, value); }
		public static void DeleteKey(string key) { prefs.Delete(key); }
		public static void DeleteAll() { prefs.Clear(); prefs.Save(); }
	}

	/// <summary>Keys and values kept in a plain file, a tab-separated pair a line.</summary>
	internal class FileStore : Dictionary<string, string>
	{
		readonly string fileName;

		public FileStore(string fileName)
		{
			this.fileName = fileName;
			if (File.Exists(fileName))
			{
				foreach (string[] pair in File.ReadAllLines(fileName).Select(line => line.Split('\t')))
				{
					this[pair[0]] = pair[1];
				}
			}
		}

		public void Set(string key, string value) { this[key] = value; Save(); }
		public void Delete(string key) { Remove(key); Save(); }
		public void Save() { File.WriteAllLines(fileName, this.Select(p => p.Key + "\t" + p.Value)); }
	}

	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class HideInInspector : Attribute { }
}
