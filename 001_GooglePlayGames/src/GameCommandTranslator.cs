using System;
using UnityEngine;

/// <summary>
/// Turns the player's input into GameCommands for the game: steering into MOVE, the strong and weak buttons
/// into STRONG and WEAK. Nothing is sent while InputEnabled is false (stage locked or paused).
/// </summary>
public class GameCommandTranslator : MonoBehaviour
{
    /// <summary>The input read (the one on the CharacterManager object).</summary>
    public InputManager inputManager;

    /// <summary>Raised for each command.</summary>
    public event Action<GameCommand> OnGameCommand;

    public bool InputEnabled { get; set; }

    /// <summary>Starts listening to the input.</summary>
    public void Init()
    {
        inputManager.OnInput += Translate;
    }

    private void Translate(InputEvent inputEvent, Vector2 direction, PlayerSlot slot)
    {
        if (!InputEnabled || OnGameCommand == null)
        {
            return;
        }
        switch (inputEvent)
        {
            case InputEvent.MOVEMENT:
                OnGameCommand(new GameCommand(GameCommandEvent.MOVE, PlayerType.HUMAN, slot, new Vector3(direction.x, 0f, direction.y), true));
                break;
            case InputEvent.STRONG_BUTTON:
                OnGameCommand(new GameCommand(GameCommandEvent.STRONG, PlayerType.HUMAN, slot, Vector3.zero, true));
                break;
            case InputEvent.WEAK_BUTTON:
                OnGameCommand(new GameCommand(GameCommandEvent.WEAK, PlayerType.HUMAN, slot, Vector3.zero, true));
                break;
        }
    }
}
