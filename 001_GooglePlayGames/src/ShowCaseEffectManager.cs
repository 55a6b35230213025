using UnityEngine;

/// <summary>
/// The ball in the effect showcase. While on, it keeps flying the same arc, showing the loaded
/// package: its trail in flight, the hit effect at each kick and the ground effect at each landing.
/// </summary>
public class ShowCaseEffectManager : MonoBehaviour
{
    private const float FlightTime = 1.2f;
    private const float Height = 2f;

    [SerializeField]
    private Transform ball;

    [SerializeField]
    private Vector3 kickPosition = new Vector3(-3f, 0f, 0f);

    [SerializeField]
    private Vector3 landingPosition = new Vector3(3f, 0f, 0f);

    /// <summary>
    /// The ball flies only while this is set.
    /// </summary>
    public bool isOn;

    private EffectPackages package;
    private GameObject trail;
    private GameObject hitEffect;
    private GameObject groundEffect;
    private float time;

    /// <summary>
    /// Shows this package's effects from the next kick on.
    /// </summary>
    public void LoadEffectPackages(EffectPackages effectPackages)
    {
        package = effectPackages;

        Destroy(trail);
        if (package.BallTravelPrefab != null)
        {
            trail = Instantiate(package.BallTravelPrefab);
            trail.transform.SetParent(ball, false);
        }

        ResetBall();
    }

    /// <summary>
    /// Puts the ball back at the start of its arc.
    /// </summary>
    public void ResetBall()
    {
        time = 0f;
        ball.localPosition = kickPosition;
    }

    private void Update()
    {
        if (!isOn || package == null)
        {
            return;
        }

        if (time == 0f)
        {
            hitEffect = Spawn(package.HitEffectPrefab, hitEffect);
        }

        time += Time.deltaTime;
        float t = Mathf.Min(1f, time / FlightTime);
        ball.localPosition = Vector3.Lerp(kickPosition, landingPosition, t) + Vector3.up * (4f * Height * t * (1f - t));

        if (t >= 1f)
        {
            groundEffect = Spawn(package.GroundImpactPrefab, groundEffect);
            time = 0f;
        }
    }

    /// <summary>
    /// Replaces the previous copy of an effect with a new one where the ball is.
    /// </summary>
    private GameObject Spawn(GameObject prefab, GameObject previous)
    {
        Destroy(previous);
        return prefab != null ? Instantiate(prefab, ball.position, Quaternion.identity) : null;
    }
}
