using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One side's three characters (tekong, feeder, striker): keeps them in the formation of the team's state
/// (the Formation* components on this object or below), picks and sends the character that plays the ball, and
/// keeps the main character (the one the player steers) marked.
/// </summary>
public class TeamManager : MonoBehaviour
{
    /// <summary>Marker kept under the main character.</summary>
    public GameObject MainCharacterIndicator;

    /// <summary>The ball the characters watch while it is on this side.</summary>
    public Transform Ball;

    /// <summary>The side this team plays.</summary>
    public PlayerSlot PlayerSlot;

    /// <summary>The player's input, handed over by CharacterManager; steering reaches the main character as the runtime's MOVE commands.</summary>
    public InputManager Input_Manager;

    private List<CharacterController> characters = new List<CharacterController>();
    private CharacterController mainCharacter;
    private FormationState state;
    private FormationServe formationServe;
    private FormationDefenceServe formationDefenceServe;
    private FormationCounter formationCounter;
    private Bounds court;
    private Vector3 ballLandPos;
    private bool ballOnMySide;

    /// <summary>The formation used while defending a counter attack; its BallPosition follows the ball.</summary>
    public FormationDefenceCounter Formation_Def_Counter { get; private set; }

    public FormationState GetState
    {
        get { return state; }
    }

    public CharacterController GetMainCharacter
    {
        get { return mainCharacter; }
    }

    private void Awake()
    {
        formationServe = GetComponentInChildren<FormationServe>();
        formationDefenceServe = GetComponentInChildren<FormationDefenceServe>();
        formationCounter = GetComponentInChildren<FormationCounter>();
        Formation_Def_Counter = GetComponentInChildren<FormationDefenceCounter>();
    }

    public void SetState(FormationState state)
    {
        this.state = state;
    }

    /// <summary>
    /// Takes the half courts of the +z side and keeps this team's characters inside the outer one, mirrored to
    /// -z for side -1. The inner court is not a limit: players leave it to reach a ball.
    /// </summary>
    public void AssignBoundry(Bounds inner, Bounds outer, int side)
    {
        court = outer;
        if (side < 0)
        {
            court.center -= new Vector3(0f, 0f, outer.size.z);
        }
    }

    /// <summary>Takes the team's characters, the tekong first as main character, and puts them in formation.</summary>
    public void SetCharacterList(List<CharacterController> list)
    {
        characters = list;
        foreach (var character in characters)
        {
            character.SetPlayerSlot = PlayerSlot;
        }
        Initialization();
    }

    public CharacterController GetCharacter(CharacterRole role)
    {
        return characters.Find(c => c.Role == role);
    }

    /// <summary>Makes the character the one the player steers.</summary>
    public void ChangeMainCharacter(CharacterController character)
    {
        if (mainCharacter != null)
        {
            mainCharacter.CharacterManualMove = false;
        }
        mainCharacter = character;
        mainCharacter.CharacterManualMove = true;
    }

    public void LockMovement(bool locked)
    {
        foreach (var character in characters)
        {
            character.MovementLocked = locked;
        }
    }

    /// <summary>The character nearest to where the ball will land, which is kept for PlayerAtTheBallLandPos.</summary>
    public CharacterController DetectBall(Vector3 landPos)
    {
        ballLandPos = landPos;
        CharacterController nearest = null;
        foreach (var character in characters)
        {
            if (nearest == null || Flat(character.transform.position - landPos) < Flat(nearest.transform.position - landPos))
            {
                nearest = character;
            }
        }
        return nearest;
    }

    /// <summary>True when the main character stands within range (metres) of where the ball will land.</summary>
    public bool PlayerAtTheBallLandPos(float range)
    {
        return Flat(mainCharacter.transform.position - ballLandPos) <= range;
    }

    /// <summary>Seconds the character needs to walk to the spot from which the action meets the ball at hitPos.</summary>
    public float TimeToReach(AnimationsType animationType, CharacterController character, Vector3 hitPos, Vector3 landPos, StandPositionType standPositionType)
    {
        return Flat(StandPosition(animationType, hitPos, landPos, standPositionType) - character.transform.position) / character.MovementSpeed;
    }

    /// <summary>
    /// Sends the character to the spot from which the action meets the ball at hitPos, facing the ball's way
    /// in. A NORMAL or BAD stand puts it a step or two back. The animation speed does not change the spot.
    /// </summary>
    public void SetPlayerActionPosition(AnimationsType animationType, CharacterController character, Vector3 hitPos, Vector3 landPos, StandPositionType standPositionType, bool smoothMovement, float travelTime, float rotationTime, float animationSpeed)
    {
        Vector3 stand = StandPosition(animationType, hitPos, landPos, standPositionType);
        character.SetActionPosition(stand, stand + Facing(hitPos, landPos), smoothMovement, travelTime, rotationTime);
    }

    /// <summary>Stretches the character's move under way to end after the delay (and the blend into the action).</summary>
    public void SmoothMovementSpeed(CharacterController character, float delay, bool includeBlendingTime)
    {
        character.Retime(delay + (includeBlendingTime ? AnimationManager.BlendTime : 0f));
    }

    public void PlayCharacterAnimation(AnimationsType animationType, CharacterController character, float delay, float speed)
    {
        character.PlayAnimation(animationType, delay, speed);
    }

    /// <summary>Metres the character walks in the time.</summary>
    public float CaculateTravelDistance(CharacterController character, float time)
    {
        return character.MovementSpeed * time;
    }

    /// <summary>While the ball is on this side, the characters that are free turn to watch it.</summary>
    public void BallOnMySide(bool ballOnMySide)
    {
        this.ballOnMySide = ballOnMySide;
    }

    public void IndicatorSwitch(bool turnOn)
    {
        if (MainCharacterIndicator != null)
        {
            MainCharacterIndicator.SetActive(turnOn);
        }
    }

    /// <summary>Freezes or frees the team and its characters' moves and actions.</summary>
    public void Pause(bool pause)
    {
        enabled = !pause;
        foreach (var character in characters)
        {
            character.enabled = !pause;
            var animation = character.GetComponent<animationController>();
            if (animation != null)
            {
                animation.enabled = !pause;
            }
        }
    }

    /// <summary>Starts a round: stops every character, makes the tekong the main character and puts each on its formation spot.</summary>
    public void Initialization()
    {
        foreach (var character in characters)
        {
            character.Stop();
            character.transform.rotation = transform.rotation;
        }
        ChangeMainCharacter(GetCharacter(CharacterRole.TEKONG));
        Formation();
        foreach (var character in characters)
        {
            character.SetPath.RemoveRange(0, character.SetPath.Count - 1);
            character.transform.position = character.SetPath[0];
        }
    }

    /// <summary>Turns a character back to the net once its action ends.</summary>
    public void OnAnimation(AnimationStateType animationStateType, CharacterController character, PlayerSlot playerSlot)
    {
        if (playerSlot == PlayerSlot && animationStateType == AnimationStateType.END_STATE)
        {
            Vector3 position = character.transform.position;
            character.SetActionPosition(position, position + transform.rotation * Vector3.forward, false, 0f, 0.3f);
        }
    }

    private void Update()
    {
        Formation();
    }

    private void LateUpdate()
    {
        foreach (var character in characters)
        {
            Vector3 position = character.transform.position;
            position.x = Mathf.Clamp(position.x, court.min.x, court.max.x);
            position.z = Mathf.Clamp(position.z, court.min.z, court.max.z);
            character.transform.position = position;
            if (ballOnMySide && Ball != null && !character.IsBusy)
            {
                character.transform.LookAt(new Vector3(Ball.position.x, position.y, Ball.position.z));
            }
        }
        if (MainCharacterIndicator != null && mainCharacter != null)
        {
            MainCharacterIndicator.transform.position = mainCharacter.transform.position;
        }
    }

    /// <summary>Lets the formation of the state set the path of each character not busy with an action; a character always holds a spot.</summary>
    private void Formation()
    {
        foreach (var character in characters.FindAll(c => !c.IsBusy))
        {
            if (character.SetPath.Count == 0)
            {
                character.SetPath.Add(character.transform.position);
            }
            switch (state)
            {
                case FormationState.SERVE:
                    formationServe.Formation(character);
                    break;
                case FormationState.DEFENCE_SERVE:
                    formationDefenceServe.Formation(character);
                    break;
                case FormationState.COUNTER:
                    formationCounter.Formation(character, mainCharacter);
                    break;
                case FormationState.DEFENCE_COUNTER:
                    Formation_Def_Counter.Formation(character, mainCharacter);
                    break;
            }
        }
        if (state == FormationState.DEFENCE_COUNTER)
        {
            Formation_Def_Counter.MoveToDefualt(mainCharacter);
        }
    }

    /// <summary>Where the character stands so the action's contact point (its reach away, beside the body for left and right moves) is at hitPos.</summary>
    private Vector3 StandPosition(AnimationsType animationType, Vector3 hitPos, Vector3 landPos, StandPositionType standPositionType)
    {
        Vector3 facing = Facing(hitPos, landPos);
        Vector3 right = new Vector3(facing.z, 0f, -facing.x);
        string name = animationType.ToString();
        float side = name.EndsWith("_RIGHT") ? 1f : name.EndsWith("_LEFT") ? -1f : 0f;
        float reach = AnimationManager.GetReach(animationType);
        Vector3 contact = side != 0f ? right * side * reach : facing * reach;
        return new Vector3(hitPos.x, 0f, hitPos.z) - contact - facing * (0.2f * (int)standPositionType);
    }

    /// <summary>The ground direction the ball comes from, toward the net when it drops straight down.</summary>
    private Vector3 Facing(Vector3 hitPos, Vector3 landPos)
    {
        Vector3 back = new Vector3(hitPos.x - landPos.x, 0f, hitPos.z - landPos.z);
        return back.sqrMagnitude > 0.0001f ? back.normalized : transform.rotation * Vector3.forward;
    }

    private static float Flat(Vector3 v)
    {
        return new Vector3(v.x, 0f, v.z).magnitude;
    }
}
