using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The device-side store and identity calls: keeps a few values (the player's id, login state)
/// in a store of its own that outlives the game's preferences, and asks Cognito for a new
/// identity, answering through DataBaseManager.WebCallBack_Result.
/// </summary>
public class WebCallBack : MonoBehaviour
{
	static WebCallBack _instance;
	public static WebCallBack instance {
		get {
			if (_instance == null)
				_instance = new GameObject("WebCallBack").AddComponent<WebCallBack>();
			return _instance;
		}
	}

	const string StoreFileName = "StoreData.xml";

	void Awake()
	{
		if (_instance == null)
			_instance = this;
	}

	/// <summary>Keeps value under key in the device store (an encoded file in the persistent folder).</summary>
	public void Set_StoreData(string key, string value)
	{
		XDocument store = LoadStore();
		XElement entry = store.Root.Elements("data").FirstOrDefault(o => (string)o.Attribute("key") == key);
		if (entry == null)
			store.Root.Add(new XElement("data", new XAttribute("key", key), new XAttribute("value", value ?? string.Empty)));
		else
			entry.SetAttributeValue("value", value ?? string.Empty);
		XMLParser.SaveXML(store, StoreFileName, true, true);
	}

	/// <summary>The value kept under key, or defaultValue.</summary>
	public string Get_StoreData(string key, string defaultValue = "")
	{
		XElement entry = LoadStore().Root.Elements("data").FirstOrDefault(o => (string)o.Attribute("key") == key);
		return entry == null ? defaultValue : (string)entry.Attribute("value");
	}

	XDocument LoadStore()
	{
		XDocument store = XMLParser.ParseXML(StoreFileName, XMLParser.FileLocation.PersistantResource, true);
		if (store == null || store.Root == null)
			store = new XDocument(new XElement("store"));
		return store;
	}

	/// <summary>
	/// Drops the cached identity and asks Cognito for a new one. The id comes back through
	/// DataBaseManager.WebCallBack_Result.
	/// </summary>
	public void Create_CognitoIdentity()
	{
		DataBaseManager db = DataBaseManager.instance;
		if (db == null || db.Credentials == null) {
			Debug.LogError("WebCallBack: no credentials to create an identity");
			return;
		}
		db.Credentials.ClearCredentials();
		db.Credentials.GetIdentityIdAsync((result) => {
			if (result.Exception != null) {
				Debug.LogError("WebCallBack: Create_CognitoIdentity failed: " + result.Exception.Message);
				return;
			}
			db.WebCallBack_Result(result.Response);
		});
	}
}
