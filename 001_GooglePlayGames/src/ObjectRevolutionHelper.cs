/*
 * Spins its object steadily about one local axis, one full turn every secondsPerRevolution
 * seconds. Start turns the serialized settings into degrees per second and a unit axis, and Update
 * applies them each frame.
 */
using UnityEngine;

public class ObjectRevolutionHelper : MonoBehaviour
{
    private enum Axis
    {
        X,
        Y,
        Z
    }

    [SerializeField]
    private Axis axis = Axis.Z;

    [SerializeField]
    private float secondsPerRevolution = 1f;

    private float stepSize = 1;
    private Vector3 rotationAxis = new Vector3(0, 0, 1);

    // Use this for initialization
    void Start()
    {
        // A zero period stops the rotation instead of dividing by zero.
        if (secondsPerRevolution == 0)
        {
            stepSize = 0;
        }
        else
        {
            // A 2-second period gives 180 degrees per second; a negative period turns the other
            // way.
            stepSize = 360f / secondsPerRevolution;
        }

        rotationAxis = new Vector3(axis == Axis.X ? 1f : 0f, axis == Axis.Y ? 1f : 0f, axis == Axis.Z ? 1f : 0f);
    }

    // Update is called once per frame
    void Update()
    {
        // Scaled deltaTime, so the spin stops while Time.timeScale is 0.
        transform.Rotate(rotationAxis, stepSize * Time.deltaTime, Space.Self);
    }
}
