/*
 * A ScriptableObject asset holding keys, secrets, store and review links for social, ad, analytics
 * and Amazon services, plus hidden availability flags and build details; other code reads these
 * serialized fields, and nothing here checks or fills them.
 */
using UnityEngine;

[System.Serializable()]

public class AmazonData : ScriptableObject{

	/// <summary>
	/// A Tooltip applies only to the one field after it, so this text appears when hovering over
	/// FBAPPKEY, not over the whole group.
	/// </summary>
	[Tooltip("FACEBOOK SETTINGS")]

	public string FBAPPKEY;

	public string FBAPPSECRET;


	[Tooltip("TWITTER SETTINGS")]

	public string TWITTERAPPKEY;

	public string TWITTERAPPSECRET;

	public string TWITTERLINK;

	[Tooltip("STORE LINKS")]
	public string FBSTORELINK;

	[Tooltip("FRIEND LIST FEATURE IS OPTIONAL")]
	public bool EnableFacebookFriendList;


	/// <summary>
	/// HideInInspector keeps this public field serialized in the asset but hides it from the
	/// Inspector, so it cannot be edited by hand there.
	/// </summary>
	[HideInInspector]
	public bool ISFACEBOOKAVAILABLE;

	[Tooltip("CHART BOOST SETTINGS")]

	public string CBAPPID;

	public string CBAPPSECRET;

	public string CBADLOCATION;

	[Tooltip("VUNGLE VIDEO AD SETTINGS")]

	public string VUNGLEAPPID;

	[Tooltip("FLURRY SETTINGS")]
	public string FLURRYAPPID;
	public string FLURRY_TESTAPPID;

	[Tooltip("REVIEW LINK")]
	public string REVIEWURL;
	[Tooltip("For Windows Store Use")]
	public string MOREAPPSURL;

	[HideInInspector]
	public bool ISCBAVAILABLE;
	[HideInInspector]
	public bool ISVUNGLEAVAILABLE;

	[HideInInspector]
	public int CURRENTVERSION;
	[HideInInspector]
	public int SELECTEDAPILEVEL;
	[HideInInspector]
	public string COMPANYNAME;
	[HideInInspector]
	public string PRODUCTNAME;
	[HideInInspector]
	public string BUNDLEIDENTIFIER;
	[HideInInspector]
	public string BUNDLEVERSION;
	[HideInInspector]
	public string SHORTBUNDLEVERSION;
	[Tooltip("Amazon SETTINGS")]
	public string AMAZONINAPPKEY;
	public string AMAZONGAMECIRCLEKEY;
	[Tooltip("Amazon SETTINGS")]
	public string AMAZONADSKEY;
	[HideInInspector]
	public bool ISAMAZONADSAVAILABLE;
}
