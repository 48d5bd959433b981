using UnityEngine;

/// <summary>
/// A Facebook friend who plays the game (the player's own entry is kept in the same list).
/// LastUnlockedLevel and uniqueId come from the game's server after the friends list is read.
/// </summary>
public class PlayingFriendsData
{
	public string id;
	public string name;
	public int LastUnlockedLevel;
	public string uniqueId = string.Empty;
	public bool isImageDownloaded;
	public Sprite sprite;

	public PlayingFriendsData(string _id, string _name, int _lastUnlockedLevel)
	{
		id = _id;
		name = _name;
		LastUnlockedLevel = _lastUnlockedLevel;
	}
}

/// <summary>
/// A Facebook friend who does not play yet and can be invited; id is the invite token.
/// </summary>
public class InvitableFriendsData
{
	public string id;
	public string name;
	public string pictureUrl;
	public bool isImageDownloaded;
	public Sprite sprite;

	public InvitableFriendsData(string _id, string _name, string _pictureUrl)
	{
		id = _id;
		name = _name;
		pictureUrl = _pictureUrl;
	}
}

/// <summary>
/// A request the player received from a friend; data is "send_life" (a gift) or "ask_life".
/// </summary>
public class AppRequestsData
{
	public string request_id;
	public string sender_uid;
	public string senderName;
	public string message;
	public string data;

	public AppRequestsData(string _requestId, string _senderUid, string _senderName, string _message, string _data)
	{
		request_id = _requestId;
		sender_uid = _senderUid;
		senderName = _senderName;
		message = _message;
		data = _data;
	}
}
