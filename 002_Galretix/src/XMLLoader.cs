/*
 * Loads a text asset from Resources, parses it as XML, and flattens the children of every element
 * with the given tag into one dictionary. Each non-comment child gives its first attribute's value
 * as key and its inner text as value. While isDebug is true, the fixed defaultXMLPath is read
 * instead of _xmlPath.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class XMLLoader
{
	static bool isDebug = true;
	static string defaultXMLPath = @"XML/lang";

	public static Dictionary<string,string> Load(string _xmlPath, string _tagName, bool _inResources = true)
	{
		TextAsset txt = new TextAsset ();
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		Dictionary<string,string> retData = new Dictionary<string,string> ();

		if (isDebug) {
			txt = Resources.Load(defaultXMLPath, typeof(TextAsset)) as TextAsset;
			Debug.Log(txt);
		} else {
			if (_inResources) {
				txt = Resources.Load (_xmlPath) as TextAsset;
			}
		}

		xmlDoc.LoadXml(txt.text); // load the file.
		XmlNodeList nodeLists = xmlDoc.GetElementsByTagName(_tagName); // array of the level nodes.

		foreach (XmlNode n in nodeLists)
		{
			if(n.HasChildNodes)
			{
				for(int i=0;i<n.ChildNodes.Count;i++)
				{
					if(n.ChildNodes[i].NodeType != XmlNodeType.Comment)
					{
						// A key that appears twice makes Dictionary.Add throw ArgumentException.
						retData.Add(n.ChildNodes[i].Attributes[0].Value,n.ChildNodes[i].InnerText);
					}
				}
			}
		}

		foreach (KeyValuePair<string,string> pair in retData)
		{
			Debug.Log("Key: " + pair.Key + " Value : " + pair.Value);
		}

		return retData;
	}
}
