using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player on the court: role and stats, the walk along the waypoints its formation sets, the player's
/// steering while it is the team's controlled character, scripted moves to the spot of an action, and the
/// action it plays (through its animationController).
/// </summary>
public class CharacterController : MonoBehaviour
{
    private const float BaseSpeed = 3f;
    private const float AgilitySpeed = 2f;
    private const float RunUpTime = 0.3f;
    private const float StartAcceleration = 0.4f;

    /// <summary>The character's place in the team.</summary>
    public CharacterRole Role;

    /// <summary>True for the character the player steers, the team's main character.</summary>
    public bool CharacterManualMove;

    /// <summary>The side the character plays for.</summary>
    public PlayerSlot SetPlayerSlot;

    /// <summary>Waypoints walked first to last; the last one stays as the spot to hold.</summary>
    public List<Vector3> SetPath = new List<Vector3>();

    /// <summary>Body radius in metres.</summary>
    public float GameObjectSize = 0.5f;

    /// <summary>This frame's steering step, already scaled by the frame time; applied once.</summary>
    public Vector3 Velocity;

    /// <summary>True while the team holds its characters where they are (scripted moves still run).</summary>
    public bool MovementLocked;

    /// <summary>Raised at each state of an action the character plays.</summary>
    public CharacterManager.AnimationStateDelegate OnAnimationState;

    private bool playerControlOff;
    private float runUp;
    private float lastAngle;
    private int lastSteerFrame = -2;

    private bool inAction;
    private bool smooth;
    private Vector3 actionFrom;
    private Vector3 actionTo;
    private float yawFrom;
    private float yawTo;
    private float actionTime;
    private float travelTime;
    private float rotationTime;

    /// <summary>Kicking power stat, 0-100.</summary>
    public int Strength { get; private set; }

    /// <summary>Speed stat, 0-100.</summary>
    public int Agility { get; private set; }

    /// <summary>Decision stat, 0-100.</summary>
    public int Intelligent { get; private set; }

    /// <summary>Walking speed in metres per second, from agility.</summary>
    public float MovementSpeed { get; private set; } = BaseSpeed;

    /// <summary>True during a scripted move or while an action plays; the character then doesn't walk.</summary>
    public bool IsBusy
    {
        get { return inAction || (AnimationController != null && AnimationController.IsPlaying); }
    }

    private animationController AnimationController
    {
        get { return GetComponent<animationController>(); }
    }

    public void SetAttribute(int strength, int agility, int intelligent)
    {
        Strength = strength;
        Agility = agility;
        Intelligent = intelligent;
        MovementSpeed = BaseSpeed + AgilitySpeed * agility / 100f;
    }

    /// <summary>
    /// Speed factor for steering at the angle (degrees): from StartAcceleration up to 1 over RunUpTime on one
    /// heading; a new heading or a break in steering starts over. Steady movement keeps full speed.
    /// </summary>
    public float Acceration(float angle, bool steady)
    {
        if (angle != lastAngle || Time.frameCount > lastSteerFrame + 1)
        {
            runUp = 0f;
        }
        lastAngle = angle;
        lastSteerFrame = Time.frameCount;
        runUp = Mathf.Min(1f, runUp + Time.deltaTime / RunUpTime);
        return steady ? 1f : Mathf.Lerp(StartAcceleration, 1f, runUp);
    }

    /// <summary>True hands the character to the computer (it walks its path) though it is the main character.</summary>
    public void TemporyTurnOffPlayerControl(bool off)
    {
        playerControlOff = off;
    }

    public AnimationStateType GetAnimationState()
    {
        return AnimationController != null ? AnimationController.State : AnimationStateType.INIT_STATE;
    }

    /// <summary>
    /// Moves to goTo in travelTime seconds (eased at both ends when smooth) while turning to face lookAt in
    /// rotationTime seconds; the character then holds that spot until its path changes.
    /// </summary>
    public void SetActionPosition(Vector3 goTo, Vector3 lookAt, bool smooth, float travelTime, float rotationTime)
    {
        Vector3 look = lookAt - goTo;
        actionFrom = transform.position;
        actionTo = goTo;
        yawFrom = transform.eulerAngles.y;
        yawTo = look.x == 0f && look.z == 0f ? yawFrom : Mathf.Atan2(look.x, look.z) * Mathf.Rad2Deg;
        this.smooth = smooth;
        this.travelTime = travelTime;
        this.rotationTime = rotationTime;
        actionTime = 0f;
        inAction = true;
        SetPath.Clear();
        SetPath.Add(goTo);
    }

    /// <summary>Makes the scripted move under way end in the given seconds from where the character is now.</summary>
    public void Retime(float seconds)
    {
        if (inAction)
        {
            actionFrom = transform.position;
            yawFrom = transform.eulerAngles.y;
            travelTime = seconds;
            actionTime = 0f;
        }
    }

    /// <summary>Plays the action after the delay at the speed; nothing happens without an animationController.</summary>
    public void PlayAnimation(AnimationsType type, float delay, float speed)
    {
        if (AnimationController != null)
        {
            AnimationController.Play(type, delay, speed);
        }
    }

    /// <summary>Drops the scripted move, the action, the steering and the path.</summary>
    public void Stop()
    {
        inAction = false;
        Velocity = Vector3.zero;
        SetPath.Clear();
        if (AnimationController != null)
        {
            AnimationController.Stop();
        }
    }

    private void Update()
    {
        if (inAction)
        {
            actionTime += Time.deltaTime;
            float t = travelTime > 0f ? Mathf.Clamp01(actionTime / travelTime) : 1f;
            float r = rotationTime > 0f ? Mathf.Clamp01(actionTime / rotationTime) : 1f;
            transform.position = Vector3.Lerp(actionFrom, actionTo, smooth ? t * t * (3f - 2f * t) : t);
            float turn = ((yawTo - yawFrom) % 360f + 540f) % 360f - 180f;
            transform.eulerAngles = new Vector3(0f, yawFrom + turn * r, 0f);
            inAction = t < 1f || r < 1f;
        }
        else if (MovementLocked || IsBusy)
        {
            Velocity = Vector3.zero;
        }
        else if (CharacterManualMove && !playerControlOff)
        {
            transform.position += Velocity;
            Velocity = Vector3.zero;
        }
        else if (SetPath.Count > 0)
        {
            Vector3 way = SetPath[0] - transform.position;
            float step = MovementSpeed * Time.deltaTime;
            transform.position = way.magnitude <= step ? SetPath[0] : transform.position + way.normalized * step;
            if (way.magnitude <= step && SetPath.Count > 1)
            {
                SetPath.RemoveAt(0);
            }
        }
    }
}
