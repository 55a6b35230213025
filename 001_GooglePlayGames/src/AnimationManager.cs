using UnityEngine;

/// <summary>
/// Timing of the characters' animations at speed 1: when the foot (or head, or hand) meets the ball, when the
/// move ends, and how far from the body the contact is. The runtime and the teams plan their moves with it.
/// </summary>
public class AnimationManager : MonoBehaviour
{
    /// <summary>Seconds the character takes to blend into an action.</summary>
    public const float BlendTime = 0.1f;

    /// <summary>Seconds from the action's start to the contact with the ball (0: no contact).</summary>
    public static float GetHitTime(AnimationsType type)
    {
        return Timing(type)[0];
    }

    /// <summary>Seconds the whole action lasts (0 for idle, walking and stopping loops).</summary>
    public static float GetLength(AnimationsType type)
    {
        return Timing(type)[1];
    }

    /// <summary>Distance in metres from the body's centre to the contact point.</summary>
    public static float GetReach(AnimationsType type)
    {
        return Timing(type)[2];
    }

    private static float[] Timing(AnimationsType type)
    {
        switch (type)
        {
            case AnimationsType.SERVE_THROW:
                return new[] { 0.5f, 1f, 0.3f };
            case AnimationsType.SERVE_TEKONG:
                return new[] { 0.45f, 1.2f, 0.5f };
            case AnimationsType.HEAD_BLOCK:
                return new[] { 0.25f, 0.7f, 0.2f };
            case AnimationsType.HEAD_BLOCK_JUMP:
                return new[] { 0.4f, 1f, 0.2f };
            case AnimationsType.FRONTBLOCK_RIGHT:
            case AnimationsType.FRONTBLOCK_LEFT:
            case AnimationsType.SIDEBLOCK_RIGHT:
            case AnimationsType.SIDEBLOCK_LEFT:
            case AnimationsType.SIDENEARBLOCK_RIGHT:
            case AnimationsType.SIDENEARBLOCK_LEFT:
            case AnimationsType.NETBLOCK_RIGHT:
            case AnimationsType.NETBLOCK_LEFT:
            case AnimationsType.NETBLOCKLOW_RIGHT:
            case AnimationsType.NETBLOCKLOW_LEFT:
            case AnimationsType.SUN_BACK_BLOCK_LEFT:
            case AnimationsType.SUN_BACK_BLOCK_RIGHT:
            case AnimationsType.BACK_BLOCK_HIGH:
            case AnimationsType.BACK_BLOCK_LOW:
                return new[] { 0.3f, 0.8f, 0.45f };
            case AnimationsType.ROLLSPIKE_RIGHT:
            case AnimationsType.ROLLSPIKE_LEFT:
            case AnimationsType.ROUND_HOUSE_LEFT:
            case AnimationsType.ROUND_HOUSE_RIGHT:
            case AnimationsType.REVERSE_KICK_LEFT:
            case AnimationsType.REVERSE_KICK_RIGHT:
            case AnimationsType.SUN_BACK_HIGH_LEFT:
            case AnimationsType.SUN_BACK_HIGH_RIGHT:
            case AnimationsType.SPIN_REVERSE_LEFT:
            case AnimationsType.SPIN_REVERSE_RIGHT:
            case AnimationsType.FRONT_FLIP_LEFT:
            case AnimationsType.FRONT_FLIP_RIGHT:
                return new[] { 0.5f, 1.3f, 0.6f };
        }
        // Celebrations last 2 s without a contact; idle, walking and stopping loops have no length.
        return new[] { 0f, type >= AnimationsType.POINT_WIN_1 && type <= AnimationsType.MATCH_LOSE_3 ? 2f : 0f, 0f };
    }
}
