/*
 * Pairs an XML name with an integer version, and unlike the other classes it carries no DynamoDB
 * table attribute.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

public class XmlVersionData
{
    public int version { get; set; }

    public string xmlname { get; set; }

	public XmlVersionData()
    {

    }

	/// <summary>
	/// Sets both properties at once, whereas the empty constructor leaves version at 0 and xmlname
	/// null.
	/// </summary>
	public XmlVersionData(int _version ,string _xmlname)
    {
        version = _version;
        xmlname = _xmlname;
    }
}
