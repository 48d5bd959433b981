// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): subscribing is accepted; no messaging
// service is here, so no token or message ever arrives.
using System;

namespace Firebase.Messaging
{
	public sealed class FirebaseMessage
	{
		public string From;
	}

	public sealed class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; private set; }

		public MessageReceivedEventArgs(FirebaseMessage message)
		{
			Message = message;
		}
	}

	public sealed class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; private set; }

		public TokenReceivedEventArgs(string token)
		{
			Token = token;
		}
	}

	public static class FirebaseMessaging
	{
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

		public static void Subscribe(string topic)
		{
		}
	}
}
