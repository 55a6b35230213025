/*
 * Jitters a RectTransform around its starting anchored position in short bursts separated by
 * random pauses. Timer counts down the pause; once it runs out, shakeTimer counts down the burst,
 * during which each frame offsets the position by up to shakeAmount on each axis.
 */
using UnityEngine;

public class UiShake : MonoBehaviour
{
    public bool bShake = true;

    public RectTransform ui;

    Vector2 orignalPos;

    public float shakeAmount = 2f;

    public float StartDelay = 1;
    public float ShakeDuration = .25f;
    public float MinTimeInterver = 1.0f;
    public float MaxTimeInterver = 3.0f;
    float Timer = 0;
    float shakeTimer = 0;

    // Use this for initialization
    void Start ()
    {
        if (ui == null)
        {
            ui = gameObject.GetComponent<RectTransform>();
        }
        // Captured once, so any later move of the element is overwritten after each burst.
        orignalPos = ui.anchoredPosition;

        Timer = StartDelay;
        shakeTimer = ShakeDuration;
    }

    // Update is called once per frame
    void Update () {
        if(bShake)
        {
            // Uses scaled time, so a timeScale of zero freezes the shake.
            Timer -= Time.deltaTime;

            if(Timer <= 0)
            {
                shakeTimer -= Time.deltaTime;
                if(shakeTimer <= 0)
                {
                    Timer = UnityEngine.Random.Range(MinTimeInterver, MaxTimeInterver);
                    shakeTimer = ShakeDuration;
                    ui.anchoredPosition = orignalPos;
                }
                else
                {
                    float value1 = UnityEngine.Random.Range(-shakeAmount, shakeAmount);
                    float value2 = UnityEngine.Random.Range(-shakeAmount, shakeAmount);
                    ui.anchoredPosition = new Vector3(orignalPos.x + value1, orignalPos.y + value2);
                }
            }
        }
	}
}
