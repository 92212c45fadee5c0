// Stand-in for the Unity engine: PlayerPrefs, Application, Screen, SystemInfo, QualitySettings, Random, Social, WWW, TextEditor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Data { public Dictionary<string, int> ints = new Dictionary<string, int>(); public Dictionary<string, string> strings = new Dictionary<string, string>(); }
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		static Data data;
		static PlayerPrefs() { Load(); }

		static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gameprefs.json"); }
		}
		internal static void Load() { data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath), options) : new Data(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(data, options)); }

		public static int GetInt(string key, int defaultValue = 0) { int v; return data.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return data.strings.TryGetValue(key, out v) ? v : defaultValue; }
		/// <summary>
		/// Each set writes the whole prefs file at once in this stub, while Unity keeps changes in
		/// memory until Save or a normal quit.
		/// </summary>
		public static void SetInt(string key, int value) { DeleteKey(key); data.ints[key] = value; Save(); }
		public static void SetString(string key, string value) { DeleteKey(key); data.strings[key] = value; Save(); }
		static void DeleteKey(string key) { data.ints.Remove(key); data.strings.Remove(key); }
	}

	public enum SystemLanguage { English }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int targetFrameRate = -1;
		/// <summary>
		/// Always English in this stub; Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability
		{
			// Set only by the OFFLINE variable here; Unity reports the device's actual network
			// state.
			get { return Environment.GetEnvironmentVariable("OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}
		public static void LoadLevel(int index) { Engine.LevelToLoad = index; }
		public static void Quit() { Engine.QuitRequested = true; }
		/// <summary>
		/// Only logs the address in this stub; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1280 by 720 in this stub; Unity gives the real screen size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class SystemInfo
	{
		public static int processorCount { get { return 4; } }
		public static int systemMemorySize { get { return 2048; } }
	}

	public static class QualitySettings
	{
		static int level;
		public static void SetQualityLevel(int index) { level = index; }
		public static int GetQualityLevel() { return level; }
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random(Engine.Seed);
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }
	}

	public static class Social
	{
		class LocalUser : SocialPlatforms.ILocalUser { public void Authenticate(Action<bool> callback) { callback(false); } }
		public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();
		public static void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
		public static void ShowAchievementsUI() { }
		public static void ShowLeaderboardUI() { }
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	// Real HTTP on a background task; HttpClient's default handler honours http_proxy.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		public bool isDone { get { return done; } }
		// A coroutine that yields a WWW waits for it: the frame holds until the answer (at most 10 s), so game time never runs past it.
		internal bool Wait() { return done || System.Threading.SpinWait.SpinUntil(() => done, 10000); }
		public string error { get; private set; }
		public string text { get; private set; }
		public string url { get; private set; }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Fetch(form == null ? client.GetAsync(url) : client.PostAsync(url, new FormUrlEncodedContent(form.fields)));
		}

		async void Fetch(System.Threading.Tasks.Task<HttpResponseMessage> request)
		{
			try
			{
				HttpResponseMessage response = await request.ConfigureAwait(false);
				text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; text = ""; }
			done = true;
		}
	}

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	public class TextEditor
	{
		public GUIContent content = new GUIContent("");
		/// <summary>
		/// Does nothing in this stub; Unity selects all of the editor's text.
		/// </summary>
		public void SelectAll() { }
		public void Copy() { Engine.Clipboard = content.text; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { void Authenticate(Action<bool> callback); }
}

namespace UnityEngine.UI
{
	// No type from UnityEngine.UI is used; the namespace only has to exist.
	public class Placeholder { }
}
