/*
 * Lists the three background-music tracks, numbered 0 to 2 in order.
 */
using UnityEngine;
using Galretix.Framework.Util;
using Galretix.Framework.Resources;

public enum BGM{
	MainMenu,
	InGame,
	StoryMode
}
