/*
 * Fades a list of UI images in and out together: Start makes them opaque, then Update moves one
 * shared timer between 0 and 1 each frame and writes it as every image's alpha, keeping RGB
 * unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Sportlight : MonoBehaviour {
    public List<Image> SportLightList;

    /// <summary>
    /// Starts false, so the first frame counts down below 0 and flips to rising.
    /// </summary>
    bool isTurningOn;

    /// <summary>
    /// With speed 1, each fade takes about one second, so a full cycle takes about two.
    /// </summary>
    public float speed=1;

    float timer;
    // Use this for initialization
    void Start () {
        for (int i=0;i< SportLightList.Count; i++)
        {
            SportLightList[i].color = new Color(SportLightList[i].color.r, SportLightList[i].color.g, SportLightList[i].color.b, 1);
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (isTurningOn)
        {
            timer += Time.deltaTime * speed;
            // The timer can pass 1 or 0 by one frame's step before turning, and that value is
            // still written as alpha.
            if (timer > 1)
            {
                isTurningOn = false;
            }
        }
        else
        {
            timer -= Time.deltaTime * speed;
            if (timer < 0)
            {
                isTurningOn = true;
            }
        }

        for (int i = 0; i < SportLightList.Count; i++)
        {
            SportLightList[i].color = new Color(SportLightList[i].color.r, SportLightList[i].color.g, SportLightList[i].color.b, timer);
        }
    }
}
