/*
 * Distinguishes interstitial from rewarded video ads, with fixed values 0 and 1.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Galretix.Framework.Resources;
using Galretix.Framework.Util;
using TMPro;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public enum AdType {
	Interstitial = 0,
	RewardedVideo = 1
}
