/*
 * Toggles this UI object, sliding it up into its cached resting position with an overshooting ease
 * each time it is shown.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FBShareButton : MonoBehaviour {

    [SerializeField]
    FBSharePhotoIcon icon;

    Vector2 initPosition;
    [SerializeField]
    float animationDuration = 0.15f;

    public void Awake () {
        // Resting position, captured before any slide moves the object.
        initPosition = GetComponent<RectTransform> ().anchoredPosition;
    }

    public void SetActive (bool state) {
        // Redundant calls return early, so a visible button never restarts its slide.
        if (state == gameObject.activeSelf) {
            return;
        }

        if (state) {
            Show ();
        } else {
            Hide ();
        }
    }

    void Show () {
        gameObject.SetActive (true);
        DoAppearanceEffect ();
    }

    void Hide () {
        gameObject.SetActive (false);
    }

    void DoAppearanceEffect () {
        var rTr = transform as RectTransform;

        // A height of 50 starts it 100 units below rest.
        var out_of_screen = initPosition - Vector2.up * rTr.rect.height * 2;
        rTr.anchoredPosition = out_of_screen;

        LeanTween.move (rTr, initPosition, animationDuration).setEase (LeanTweenType.easeOutBack);
    }

}
