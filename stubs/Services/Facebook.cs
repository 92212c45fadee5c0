// Stand-in for the Facebook SDK (Facebook.Unity): the local user from env FB_USER=id:name, friends from FB_FRIENDS=id:name,id:name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public enum HttpMethod { GET }

	public interface IResult { string Error { get; } bool Cancelled { get; } string RawResult { get; } }
	public interface ILoginResult : IResult { }
	public interface IAppInviteResult : IResult { }
	public interface IGraphResult : IResult { IDictionary<string, object> ResultDictionary { get; } Texture2D Texture { get; } }
	public interface IAppRequestResult : IResult { IEnumerable<string> To { get; } }

	class Result : ILoginResult, IAppInviteResult, IGraphResult, IAppRequestResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public Texture2D Texture { get; set; }
		public IEnumerable<string> To { get; set; }
	}

	public interface IMobileFacebook
	{
		void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null);
	}

	class MobileFacebook : IMobileFacebook
	{
		public void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
		{
			// Every invite comes back cancelled at once, with no dialog, unlike the SDK, which
			// opens the invite dialog.
			if (callback != null) callback(new Result { Cancelled = true });
		}
	}

	public static class FB
	{
		static FB() { Engine.SceneReset += () => { IsInitialized = false; IsLoggedIn = false; requests.Clear(); }; }

		// App requests sent, each as its answer: the recipients.
		public static readonly List<IAppRequestResult> requests = new List<IAppRequestResult>();

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }
		public static IMobileFacebook Mobile { get; } = new MobileFacebook();

		public static void Init() { IsInitialized = true; }
		public static void LogOut() { IsLoggedIn = false; }

		// FB_USER as {id, name}, or null when unset.
		static string[] User() { string u = Environment.GetEnvironmentVariable("FB_USER"); return string.IsNullOrEmpty(u) ? null : u.Split(new[] { ':' }, 2); }

		/// <summary>
		/// The permissions are ignored and no dialog appears; a login succeeds exactly when FB_USER
		/// is set.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			IsLoggedIn = User() != null;
			callback(new Result { Cancelled = !IsLoggedIn });
		}

		public static void AppRequest(string message, IEnumerable<string> to, FacebookDelegate<IAppRequestResult> callback)
		{
			Result result = new Result { To = new List<string>(to) };
			requests.Add(result);
			Debug.Log("FB.AppRequest \"" + message + "\" to " + string.Join(",", result.To));
			callback(result);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Result result = new Result { ResultDictionary = new Dictionary<string, object>() };
			if (query.Contains("/picture"))
				result.Texture = new Texture2D(50, 50);
			else if (query.StartsWith("/me/friends"))
			{
				List<object> data = new List<object>();
				foreach (string f in (Environment.GetEnvironmentVariable("FB_FRIENDS") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] p = f.Split(new[] { ':' }, 2);
					data.Add(new Dictionary<string, object> { { "id", p[0] }, { "first_name", p.Length > 1 ? p[1] : p[0] } });
				}
				result.ResultDictionary["data"] = data;
			}
			else
			{
				string[] user = User();
				result.ResultDictionary["id"] = user[0];
				result.ResultDictionary["name"] = user.Length > 1 ? user[1] : user[0];
				result.ResultDictionary["email"] = user[0] + "@example.com";
			}
			callback(result);
		}
	}
}
