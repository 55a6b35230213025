/*
 * Starts hidden after Init; SetActive shows or hides this component's whole GameObject.
 */
using UnityEngine;

public class QuickTutorialButton : MonoBehaviour {
    public void Init()
    {
        SetActive(false);
    }

    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }
}
