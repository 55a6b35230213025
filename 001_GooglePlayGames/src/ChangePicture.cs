/*
 * Fades the last image in PictureList in over fadeDuration, then out again, with waitDuration
 * between each fade. Start hides every image except the first at once, and Update counts Timer
 * down to trigger each fade.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChangePicture : MonoBehaviour {

    public List<Image> PictureList;
    float Timer;
    public float fadeDuration = 10.0f;
    public float waitDuration = 0.5f;
    bool isFadeOut = true;
	void Start () {
        for (int i = 0; i < PictureList.Count; i++ )
        {
            if (i != 0)
                PictureList[i].CrossFadeAlpha(0.0f,0.0f,true);
        }
	}
	
	// Update is called once per frame
	void Update () {
        Timer -= Time.deltaTime;
        CrossFade();

	}

    void CrossFade()
    {
        if (Timer <= 0)
        {
            if (isFadeOut)
            {
                PictureList[PictureList.Count - 1].CrossFadeAlpha(1.0f,fadeDuration,true);
                isFadeOut = false;
            }
            else
            {
                PictureList[PictureList.Count - 1].CrossFadeAlpha(0.0f, fadeDuration, true);
                isFadeOut = true;
            }

            // Adding instead of assigning keeps any leftover frame time; with the defaults, a
            // Timer of -0.02 becomes 10.48.
            Timer += (fadeDuration+waitDuration);
        }
    }
}
