/*
 * Shows a number that counts down from duration once per real second, then runs the callback given
 * to Show and hides itself. Update compares Time.realtimeSinceStartup with the start time, so the
 * count keeps running while Time.timeScale is zero, and SetCount pops each number in with a tween
 * that also ignores time scale.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ResumeCountdownHandler : MonoBehaviour
{
    [SerializeField] private Text labelCountdown;
    [SerializeField] private Text labelCountdownShadow;
    [SerializeField] private int duration = 3;
    private bool isRunning;
    private float startTime;
    /// <summary>
    /// Whole seconds already counted since Begin; the label reads duration - progress.
    /// </summary>
    private int progress;
    private Action onCompleteCallback;

    public bool IsRunning
    {
        get { return this.isRunning; }
    }

    public void Init()
    {
        Hide();
    }

    public void Show(Action onCompleteCallback)
    {
        this.onCompleteCallback = onCompleteCallback;

        this.gameObject.SetActive(true);

        Begin();
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    private void Begin()
    {
        this.isRunning = true;
        this.startTime = Time.realtimeSinceStartup;
        this.progress = 0;

        SetCount(duration);
    }

    private void End()
    {
        this.isRunning = false;

        if (this.onCompleteCallback != null)
        {
            this.onCompleteCallback();
        }

        Hide();
    }

    private void Update()
    {
        if (!isRunning) return;

        // Example with duration 3: 3 shows at the start, 2 after 1 s and 1 after 2 s, and at 3 s
        // End runs the callback and hides the counter.
        if (Time.realtimeSinceStartup >= startTime + duration)
        {
            End();

            return;
        }

        float delta = Time.realtimeSinceStartup - this.startTime - this.progress;

        // progress moves at most one step per frame, so a long stall that is still short of the
        // end shows the numbers in turn over the next frames.
        if (delta >= 1f)
        {
            progress++;
            SetCount(duration - progress);
        }
    }

    private void SetCount(int count)
    {
        labelCountdown.text = count.ToString();
        labelCountdownShadow.text = count.ToString();

        // Each number starts at zero scale and grows to full size over 0.3 s.
        labelCountdown.rectTransform.localScale = Vector3.zero;
        labelCountdownShadow.rectTransform.localScale = Vector3.zero;

        LeanTween.scale(labelCountdown.rectTransform, Vector3.one, 0.3f).setIgnoreTimeScale(true);
        LeanTween.scale(labelCountdownShadow.rectTransform, Vector3.one, 0.3f).setIgnoreTimeScale(true);
    }
}
