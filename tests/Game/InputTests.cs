/*
 * Checks that key presses and on-screen buttons reach listeners as GameCommands only while the
 * translator's InputEnabled is true. MakeInput puts an InputManager and a KeyBoard on one object
 * and hands that manager to a new GameCommandTranslator. It then subscribes the shared commands
 * list to OnGameCommand and steps one frame. The tests then press keys or call button handlers and
 * read what the list collected, in order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Input: the devices on the CharacterManager object go through InputManager and GameCommandTranslator into
/// GameCommands, only while input is enabled.
/// </summary>
public class InputTests
{
    /// <summary>
    /// Every command the translator raises is appended here in arrival order, so the tests read
    /// both count and order off it; xUnit builds a new instance for each test, so it starts empty
    /// each time.
    /// </summary>
    private readonly List<GameCommand> commands = new List<GameCommand>();

    /// <summary>
    /// The buttons become InputManager.virtualButtons, an empty array when none are passed.
    /// </summary>
    private GameCommandTranslator MakeInput(params VirtualButton[] buttons)
    {
        GameObject owner = new GameObject("CharacterManager");
        InputManager input = owner.AddComponent<InputManager>();
        input.keyBoard = owner.AddComponent<KeyBoard>();
        input.virtualButtons = buttons;
        GameCommandTranslator translator = new GameObject("GameCommandTranslator").AddComponent<GameCommandTranslator>();
        translator.inputManager = input;
        translator.Init();
        translator.OnGameCommand += commands.Add;
        // One step lets the new components run a frame before the test presses anything.
        Engine.Step();
        return translator;
    }

    [Fact]
    public void AKeyPress_BecomesACommand_OnlyWhileInputIsEnabled()
    {
        Engine.Reset();
        GameCommandTranslator translator = MakeInput();

        // InputEnabled is still at its default here, and J yields no command.
        Engine.PressKey(KeyCode.J);
        Engine.Run(0.1f);
        Assert.Empty(commands);

        translator.InputEnabled = true;
        Engine.PressKey(KeyCode.J);
        Engine.Run(0.1f);
        // With input enabled, J maps to one STRONG command from the HUMAN player in slot PLAYER_1.
        GameCommand strong = Assert.Single(commands);
        Assert.Equal(GameCommandEvent.STRONG, strong.GameCommandEvent);
        Assert.Equal(PlayerType.HUMAN, strong.PlayerType);
        Assert.Equal(PlayerSlot.PLAYER_1, strong.PlayerSlot);

        translator.InputEnabled = false;
        // After disabling, K adds nothing, so the list still holds only the STRONG command.
        Engine.PressKey(KeyCode.K);
        Engine.Run(0.1f);
        Assert.Single(commands);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HeldKeysSteer_AndOnScreenButtonsAct()
    {
        Engine.Reset();
        VirtualButton strong = new GameObject("Strong").AddComponent<VirtualButton>();
        VirtualButton weak = new GameObject("Weak").AddComponent<VirtualButton>();
        MakeInput(strong, weak).InputEnabled = true;

        // A key is known from its first GUI event, so it steers from the second frame it is held.
        Engine.PressKey(KeyCode.UpArrow);
        Engine.PressKey(KeyCode.D);
        Engine.Step();
        Engine.PressKey(KeyCode.UpArrow);
        Engine.PressKey(KeyCode.D);
        Engine.Step();
        GameCommand move = Assert.Single(commands);
        Assert.Equal(GameCommandEvent.MOVE, move.GameCommandEvent);
        // Up plus D steer diagonally with unit length, so x and z are each 1/√2 ≈ 0.7071 and y is
        // 0.
        Assert.True(Vector3.Distance(new Vector3(0.7071f, 0f, 0.7071f), move.Position) < 0.001f);

        // Handlers are called directly, with no frame step in between; the weak button's release
        // adds no command.
        weak.ButtonDown();
        weak.ButtonUp();
        strong.ButtonDown();
        Assert.Equal(new[] { GameCommandEvent.MOVE, GameCommandEvent.WEAK, GameCommandEvent.STRONG }, commands.ConvertAll(c => c.GameCommandEvent));
    }
}
