/*
 * Renders a TimeSpan into a Text component as colon-separated seconds, optionally preceded by
 * minutes and hours. OnEnable builds a composite format string from the three serialized flags,
 * and Invalidate then fills it with the matching TimeSpan components, so the flags are only read
 * again on the next enable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FormattedTimer : MonoBehaviour {
    [SerializeField] private Text text;
    [SerializeField] private bool hours = true;
    [SerializeField] private bool minutes = true;
    [SerializeField] private bool forceDoubleDigits = true;

    private string format = String.Empty;

    public void OnEnable()
    {
        format = GenerateFormat();

        Debug.Log("format: " + format);
    }

    /// <summary>
    /// Sets the active state of this game object.
    /// </summary>
    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }

    public void Invalidate(TimeSpan remainingTime)
    {
        string formattedTime = String.Empty;

        if (hours)
        {
            if (minutes)
            {
                // Arguments go in index order seconds, minutes, hours to match the placeholders
                // numbered by GenerateFormat; 1h 5m 9s with double digits gives "01:05:09".
                formattedTime = String.Format(format, remainingTime.Seconds, remainingTime.Minutes, remainingTime.Hours);
            }
            else
            {
                // Without minutes the hours take index 1, giving "01:09" for the same time.
                formattedTime = String.Format(format, remainingTime.Seconds, remainingTime.Hours);
            }
        }
        else if (minutes)
        {
            formattedTime = String.Format(format, remainingTime.Seconds, remainingTime.Minutes);
        }
        else
        {
            formattedTime = String.Format(format, remainingTime.Seconds);
        }

        text.text = formattedTime;
    }

    private string GenerateFormat()
    {
        string format = String.Empty;
        string forceDoubleDigitsFormat = forceDoubleDigits
                                             ? ":00"
                                             : String.Empty;

        int stringIndex = 0;
        List<string> placeholders = new List<string>();

        placeholders.Add("{" + stringIndex++ + forceDoubleDigitsFormat + "}");

        if (minutes)
        {
            placeholders.Add("{" + stringIndex++ + forceDoubleDigitsFormat + "}");
        }

        if (hours)
        {
            placeholders.Add("{" + stringIndex++ + forceDoubleDigitsFormat + "}");
        }

        // Walks the placeholders backwards so the highest unit comes first, e.g. hours and minutes
        // with forceDoubleDigits yields "{2:00}:{1:00}:{0:00}".
        for (int i = placeholders.Count - 1; i >= 0; i--)
        {
            if (i != placeholders.Count - 1)
            {
                format += ":";
            }

            format += placeholders[i];
        }

        return format;
    }
}
