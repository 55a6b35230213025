using UnityEngine;

/// <summary>
/// The court markers the runtime shows: where the ball will land, and which character the player controls.
/// </summary>
public class Indicator : MonoBehaviour
{
    /// <summary>Marker laid on the ground at the ball's landing point.</summary>
    public GameObject landingMarker;

    /// <summary>Marker kept under the controlled character.</summary>
    public GameObject characterMarker;

    private Transform character;

    /// <summary>Shows the landing marker at the point, just above the ground so it stays visible.</summary>
    public void ShowLanding(Vector3 position)
    {
        landingMarker.transform.position = new Vector3(position.x, 0.01f, position.z);
        landingMarker.SetActive(true);
    }

    public void HideLanding()
    {
        landingMarker.SetActive(false);
    }

    /// <summary>Keeps the character marker under the character; null hides it.</summary>
    public void MarkCharacter(Transform target)
    {
        character = target;
        characterMarker.SetActive(target != null);
    }

    private void LateUpdate()
    {
        if (character != null)
        {
            characterMarker.transform.position = character.position;
        }
    }
}
