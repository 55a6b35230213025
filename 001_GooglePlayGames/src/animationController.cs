using UnityEngine;

/// <summary>
/// Plays a character's actions on AnimationManager's timing and reports each state (start, contact with the
/// ball, end) through the character's OnAnimationState.
/// </summary>
public class animationController : MonoBehaviour
{
    private CharacterController character;
    private AnimationsType current = AnimationsType.IDLE_STAND;
    private AnimationStateType state = AnimationStateType.INIT_STATE;
    private float elapsed;
    private float delay;
    private float speed = 1f;
    private bool playing;

    /// <summary>The state of the last action played.</summary>
    public AnimationStateType State
    {
        get { return state; }
    }

    /// <summary>True from Play until the action ends.</summary>
    public bool IsPlaying
    {
        get { return playing; }
    }

    /// <summary>Starts the action after the delay (seconds) at the speed (1 normal); replaces any action playing.</summary>
    public void Play(AnimationsType type, float delay, float speed)
    {
        current = type;
        this.delay = delay;
        this.speed = speed;
        elapsed = 0f;
        state = AnimationStateType.INIT_STATE;
        playing = true;
    }

    /// <summary>Drops the action playing without reporting its end.</summary>
    public void Stop()
    {
        playing = false;
        state = AnimationStateType.INIT_STATE;
    }

    private void Update()
    {
        if (!playing)
        {
            return;
        }
        elapsed += Time.deltaTime;
        float time = (elapsed - delay) * speed;
        if (time < 0f)
        {
            return;
        }
        if (state == AnimationStateType.INIT_STATE)
        {
            Report(AnimationStateType.START_STATE);
        }
        float hit = AnimationManager.GetHitTime(current);
        if (state == AnimationStateType.START_STATE && hit > 0f && time >= hit)
        {
            Report(AnimationStateType.HIT_STATE);
        }
        if (playing && time >= AnimationManager.GetLength(current))
        {
            playing = false;
            Report(AnimationStateType.END_STATE);
        }
    }

    private void Report(AnimationStateType newState)
    {
        state = newState;
        if (character == null)
        {
            character = GetComponent<CharacterController>();
        }
        if (character != null && character.OnAnimationState != null)
        {
            character.OnAnimationState(newState, character, character.SetPlayerSlot);
        }
    }
}
