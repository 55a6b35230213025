using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections;
using System.Linq;

namespace Galretix.Framework.Data
{
	public class XMLSerializer : MonoBehaviour
	{
		static string resultText;

		public static T LoadByResources<T>(string _path)
		{
			// Resources.Load takes a path under a Resources folder without extension and returns
			// null when nothing is found, so xml.text then throws.
			TextAsset xml = Resources.Load (_path) as TextAsset;

			if (Debug.isDebugBuild) {
				Debug.Log (xml);
			}

			T model = LoadXML<T>(xml.text);

			return model;
		}

		public static T LoadByStreamingAsset<T>(string _path)
		{
			string path = Path.Combine( Application.streamingAssetsPath, _path);

			//Run the coroutine here to its end, waiting for each request it yields, so the text is read before it is parsed
			IEnumerator load = LoadTextFromWWW(path);
			while (load.MoveNext ()) {
				while (!((WWW)load.Current).isDone) {}
			}

			//Load the xml
			T model = LoadXML<T>(resultText);

			return model;
		}

		static IEnumerator LoadTextFromWWW(string _path)
		{
			//Read the resource from WWW on Demand(memory after clear the ram will be cleared), or from the Hard Disk
			if (_path.Contains ("://")) {
				WWW www = new WWW (_path);
				yield return www;
				resultText = www.text;
			} else {
				// This branch reads synchronously before the coroutine's first yield.
				resultText = System.IO.File.ReadAllText (_path);
			}
		}

		static T LoadXML<T>(string _xml)
		{
			XmlSerializer serializer = new XmlSerializer (typeof(T));
			XmlReaderSettings settings = new XmlReaderSettings ();
			// No resolver, so the XML cannot pull in external resources.
			settings.XmlResolver = null;

			// XML that does not match T makes Deserialize throw InvalidOperationException.
			return (T)serializer.Deserialize (XmlReader.Create (new StringReader (_xml), settings));
		}

		/// <summary>
		/// Saves the XML.
		/// </summary>
		/// <param name="_path">Path, StreamingAsset/</param>
		/// <param name="_container">Container.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static void SaveXML<T>(string _path, T _container)
		{
			SaveXMLToPath<T>(System.IO.Path.Combine( Application.streamingAssetsPath, _path), _container);
		}

		public static void SaveXMLToPath<T>(string _path, T _container)
		{
			XmlSerializer serializer = new XmlSerializer (typeof(T));
			string s = _path;
			// FileMode.Create truncates an existing file before the null check, so a null
			// container leaves it empty.
			using FileStream stream = new FileStream (s, FileMode.Create);

			if (_container != null) {
				serializer.Serialize (stream, _container);
			}else
			{
				Debug.Log ("XML Serializer : Nothing in the container !!");
			}
			Debug.Log (s);
			stream.Close ();
		}
	}
}
