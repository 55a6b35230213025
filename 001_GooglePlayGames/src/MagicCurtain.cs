/*
 * Fades the screen to black and back by drawing a full-screen black texture through OnGUI, with
 * its alpha moving over one second, and chains that into a scene change. A lazily created
 * singleton that survives scene loads hosts it, and Awake removes extra components. Update
 * advances t in real time, so fades run while the time scale is zero. FadeOut leaves the black
 * drawn at full alpha; FadeIn stops drawing once transparent. TransitionToScene waits, fades out,
 * loads the scene asynchronously, then fades in.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MagicCurtain : MonoBehaviour
{
    const float fadeDuration = 1.0f;

    private Texture2D tex;
    private bool isDraw;
    private float t;
    private bool isForward = true;

    private static GameObject container;
    private static MagicCurtain instance = null;
    /// <summary>
    /// Counts live components so that OnDestroy clears instance only when the last one goes.
    /// </summary>
    private static int instances = 0;
    private float oldTime = Time.realtimeSinceStartup;    

    public static MagicCurtain Instance
    {
        get
        {
            if (instance == null)
            {
                container = new GameObject("_MagicCurtain");
                instance = container.AddComponent<MagicCurtain>();
                DontDestroyOnLoad(container);
            }

            return instance;
        }
    }

    void Awake()
    {
        instances++;
        if (instances > 1)
        {
            // Removes only this component; the GameObject it sits on stays.
            Destroy(this);
            return;
        }

        instance = this;

        DontDestroyOnLoad(this.gameObject);
    }

    void OnDestroy()
    {
        instances--;
        if (instances <= 0)
        {
            instance = null;
        }
    }    

    void Start()
    {
        tex = new Texture2D(1, 1);
        tex.SetPixel(1, 1, Color.black);
        tex.Apply();
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        // Real time is tracked on every frame, even when not drawing, so a fade started later does
        // not jump by the idle time.
        float delta = now - oldTime;
        oldTime = now;

        if (!isDraw)
        {
            return;
        }

        // Clamped at the duration: from t = 0.9 with delta 0.3, t becomes 1.0, not 1.2.
        t = Mathf.Min(fadeDuration, t + delta);

        // Only a fade-in turns drawing off at the end; a finished fade-out keeps the screen black
        // until FadeIn is called.
        if (t >= fadeDuration && isForward)
        {
            isDraw = false;
        }
    }

    void OnGUI()
    {
        if (!isDraw)
        {
            return;
        }

        // Fraction of the fade from 0 to 1; FadeIn maps it to alpha 1 − f and FadeOut to alpha f.
        float f = t / fadeDuration;

        Color c = GUI.color;

        if (isForward)
        {
            c.a = 1 - f;
        }
        else
        {
            c.a = f;
        }


        GUI.color = c;

        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), tex);
    }

    public float FadeIn()
    {
        t = 0.0f;
        isForward = true;
        isDraw = true;

        // Returns the duration so callers can wait exactly that long, as DoTransitionToScene does.
        return fadeDuration;
    }

    public float FadeOut()
    {
        t = 0.0f;
        isForward = false;
        isDraw = true;

        return fadeDuration;
    }

    public void TransitionToScene(string scene, float delay = 0.0f)
    {
        StartCoroutine(DoTransitionToScene(scene, delay));
    }

    private IEnumerator DoTransitionToScene(string scene, float delay)
    {
        yield return StartCoroutine(WaitForRealTime(delay));

        yield return StartCoroutine(WaitForRealTime(FadeOut()));

        // Yielding the AsyncOperation resumes the coroutine once the scene has loaded, while the
        // screen is still black.
        yield return Application.LoadLevelAsync(scene);

        yield return StartCoroutine(WaitForRealTime(FadeIn()));
    }

    IEnumerator WaitForRealTime(float delay)
    {
        float pauseTime = Time.realtimeSinceStartup + delay;

        // Real time keeps these waits independent of Time.timeScale.
        while (Time.realtimeSinceStartup < pauseTime) 
        {
            yield return null;
        }
    }
}
