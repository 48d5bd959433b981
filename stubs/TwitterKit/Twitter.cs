// Stand-in for Twitter Kit for Unity (TwitterKit.Unity): a sign-in service with nobody to sign in, so there
// is never a session; a login or a compose ends (on the next frame) with an error.
using System;
using UnityEngine;

namespace TwitterKit.Unity
{
	public class TwitterSession
	{
		public long id;
		public string userName;
	}

	public class ApiError
	{
		public int code;
		public string message;

		public ApiError(int code, string message)
		{
			this.code = code;
			this.message = message;
		}
	}

	public static class Twitter
	{
		public static void Init()
		{
		}

		/// <summary>The signed-in user's session; nobody signs in here.</summary>
		public static TwitterSession Session
		{
			get { return null; }
		}

		public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
		{
			Fail(failureCallback, "Login failed: no Twitter account on this device");
		}

		public static void LogOut()
		{
		}

		public static void Compose(TwitterSession session, string imageUri, string text, string[] hashtags,
			Action<string> successCallback, Action<ApiError> failureCallback, Action cancelCallback)
		{
			Fail(failureCallback, "Compose failed: not signed in");
		}

		static void Fail(Action<ApiError> failureCallback, string message)
		{
			if (failureCallback != null)
			{
				Player.NextFrame(() => failureCallback(new ApiError(-1, message)));
			}
		}
	}
}
