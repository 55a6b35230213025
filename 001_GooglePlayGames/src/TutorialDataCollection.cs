/*
 * Loads localized tutorial text from an XML resource once, at construction, for a single language,
 * then answers lookups by tutorial id and item index. Each child of the root element becomes one
 * TutorialData keyed by its id attribute, holding a name and an ordered list of items, each with a
 * title, image and description. Getters return an empty string, or 0 for counts, when the id or
 * index is unknown, and log a missing id.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class TutorialDataCollection {

	private string dataFilename = "Data/Gameplay/TutorialData";
	private string imageFolderPath = "UI/Tutorial";

	private Dictionary<string, TutorialData> dataLookup;

	public TutorialDataCollection(string language) {
		// Resources.Load takes the path without an extension, relative to a Resources folder.
		TextAsset data = Resources.Load(dataFilename) as TextAsset;

		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(data.text);

		// The root element, past any XML declaration or comment at the top of the file.
		XmlNode root = xmlDocument.DocumentElement;
		if (root.HasChildNodes) {
			
			// dataLookup is created only here, when the root element has child nodes.
			dataLookup = new Dictionary<string, TutorialData>();

			XmlNode tutorialNode = null;
			string idString = string.Empty;
			string nameString = string.Empty;

			// Shared buffer for the items of the tutorial currently being read.
			List<TutorialItemData> tutorialDataList = new List<TutorialItemData>();
			for (int tutorial = 0; tutorial < root.ChildNodes.Count; tutorial++) {
				
				tutorialNode = root.ChildNodes[tutorial];
				// Each tutorial element needs an id attribute, and Dictionary.Add below throws if
				// two tutorials share one.
				idString = tutorialNode.Attributes["id"].Value;
				nameString = string.Empty;

				// Append data into target
				if (tutorialNode.HasChildNodes) {
					
					// The language is matched against the id attribute, so "en" selects
					// Name/Language[@id='en']; when nothing matches, the name is empty.
					XmlNode languageNode = tutorialNode.SelectSingleNode("Name/Language[@id='" + language + "']");
					nameString = (languageNode == null) ? string.Empty : languageNode.InnerText;

					XmlNodeList itemNodeList = tutorialNode.SelectNodes("Item");
					for (int i = 0; i < itemNodeList.Count; i++) {
						languageNode = itemNodeList [i].SelectSingleNode ("Title/Language[@id='" + language + "']");
						string titleString = (languageNode == null) ? string.Empty : languageNode.InnerText;

						languageNode = itemNodeList [i].SelectSingleNode ("Image/Language[@id='" + language + "']");
						string imageString = (languageNode == null) ? string.Empty : languageNode.InnerText;

						XmlNodeList descriptionNodeList = itemNodeList [i].SelectNodes ("Description/Language[@id='" + language + "']");
						string descriptionString = string.Empty;
						// All matching description nodes are joined with a newline between
						// entries, so "Tap" and "Hold" become "Tap\nHold" with no trailing
						// newline.
						for (int j = 0; j < descriptionNodeList.Count; j++) {
							descriptionString += descriptionNodeList [j].InnerText;

							if (j < descriptionNodeList.Count - 1)
								descriptionString += "\n";
						}

						tutorialDataList.Add (new TutorialItemData (titleString, imageString, descriptionString));
					}
				}

				//Store in lookup
				dataLookup.Add(idString, new TutorialData(nameString, new List<TutorialItemData>(tutorialDataList)));
				tutorialDataList.Clear();
			}
		}
	}

	public string GetHint(string id, int index) {
		string value = string.Empty;

		if (dataLookup.ContainsKey(id)) {
			value = dataLookup[id].GetHint(index);
		} else {
			Debug.Log("[TutorialDataCollection] Given id (" + id + ") does not exist!");
		}
		return value;
	}

	public string GetName(string id) {
		string value = string.Empty;

		if (dataLookup.ContainsKey(id)) {
			value = dataLookup[id].Name;
		} else {
			Debug.Log("[TutorialDataCollection] Given id (" + id + ") does not exist!");
		}
		return value;
	}

	public string GetTitle(string id, int index) {
		string value = string.Empty;

		if (dataLookup.ContainsKey(id)) {
			value = dataLookup[id].GetTitle(index);
		} else {
			Debug.Log("[TutorialDataCollection] Given id (" + id + ") does not exist!");
		}
		return value;
	}

	public string GetImage(string id, int index) {
		string value = string.Empty;

		if (dataLookup.ContainsKey(id)) {
			value = dataLookup[id].GetImage(index);
		} else {
			Debug.Log("[TutorialDataCollection] Given id (" + id + ") does not exist!");
		}
		// Prefixes the image name with the tutorial folder using the platform separator; an
		// unknown id still returns the bare folder path "UI/Tutorial".
		return Path.Combine(imageFolderPath, value);
	}

	public string GetDescription(string id, int index) {
		string value = string.Empty;

		if (dataLookup.ContainsKey(id)) {
			value = dataLookup[id].GetDescription(index);
		} else {
			Debug.Log("[TutorialDataCollection] Given id (" + id + ") does not exist!");
		}
		return value;
	}

	public int GetItemCount(string id) {
		int value = 0;

		if (dataLookup.ContainsKey(id)) {
			value = dataLookup[id].Count;
		} else {
			Debug.Log("[TutorialDataCollection] Given id (" + id + ") does not exist!");
		}

		return value;
	}

	#region Inner Classes

	/// <summary>
	/// One tutorial page; the item counts as pictorial when its image name is non-empty.
	/// </summary>
	private class TutorialItemData {
		public readonly string Title;
		public readonly string Image;
		public readonly string Description;

		public TutorialItemData(string title, string image, string description) {
			Title = title;
			Image = image;
			Description = description;
		}

		public TutorialItemData(string image, string description) {
			Image = image;
			Description = description;
		}

		public TutorialItemData(string description) {
			Image = string.Empty;
			Description = description;
		}

		public bool IsPictorial {
			get { return !string.IsNullOrEmpty(Image); }
		}
	}

	/// <summary>
	/// Reads at an index equal to or past Count return an empty string or false; only
	/// GetDescription logs that case.
	/// </summary>
	private class TutorialData {
		public readonly string Name;

		private readonly List<TutorialItemData> items;

		public TutorialData(string name, List<TutorialItemData> items) {
			Name = name;
			this.items = items;
		}

		public string GetTitle(int index) {
			string title = string.Empty;
			if (index < items.Count)
				title = items[index].Title;

			return title;
		}

		public string GetImage(int index) {
			string image = string.Empty;
			if (index < items.Count)
				image = items[index].Image;

			return image;
		}

		public string GetDescription(int index)
		{
			string description = string.Empty;
			if (index < items.Count) {
				description = items [index].Description;
			} else {
				Debug.Log("[TutorialData] Given index (" + index + ") does not exist!");
			}
			return description;
		}

		public bool IsPictorial(int index) {
			bool value = false;

			if (index < items.Count) {
				value = items [index].IsPictorial;
			}

			return value;
		}

		public string GetHint(int index) {
			string value = string.Empty;

			return value;
		}

		public int Count {
			get { return items.Count; }
		}
	}

	#endregion
}
