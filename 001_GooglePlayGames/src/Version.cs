/*
 * Shows the game data's version string in the Text on the same GameObject at startup.
 */
using UnityEngine;
using Galretix.Framework.Util;
using System;

public class Version : MonoBehaviour {

	// Use this for initialization
	void Start () {
        this.GetComponent<UnityEngine.UI.Text>().text = Singleton<GameDataManager>.Instance.GameData.Version;
    }
}
