/*
 * Pulses the alpha of Image1 while its object is active. The timer moves between 0 and Duration,
 * and that ratio sets the alpha from 1 down to 0, so the image fades out and back in again and
 * again. SetFateOut restarts the cycle from fully opaque, and SetFateIn restarts it from fully
 * transparent.
 */
using UnityEngine;
using UnityEngine.UI;


public class Blinking : MonoBehaviour {

    public Image Image1;
    float timer;
    public float Duration = 1.0f;
    bool fateOut = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (this.gameObject.activeSelf)
        {
            if (fateOut)
            {
                timer += Time.deltaTime;
            }
            else
            {
                timer -= Time.deltaTime;
            }
            // Example: Duration 1 and timer 0.25 give alpha 0.75, and Color.Lerp clamps the ratio,
            // so an overshooting timer still gives 0 or 1.
            Image1.color = Color.Lerp(new Color(Image1.color.r, Image1.color.g, Image1.color.b, 1.0f), new Color(Image1.color.r, Image1.color.g, Image1.color.b, 0.0f), timer / Duration);

            // Direction flips only after the timer has passed a bound, so it can overshoot by up
            // to one frame before turning back.
            if (timer > Duration)
            {
                fateOut = !fateOut;
            }
            else if (timer < 0)
            {
                fateOut = !fateOut;
            }
        }
	}
    public void SetFateOut()
    {
        Image1.color = new Color(Image1.color.r, Image1.color.g, Image1.color.b, 1.0f);
        timer = 0;
        fateOut = true;

    }
    public void SetFateIn()
    {
        Image1.color = new Color(Image1.color.r, Image1.color.g, Image1.color.b, 0.0f);
        timer = Duration;
        fateOut = false;

    }
}
