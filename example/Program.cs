// Does the host's part: loads the plug-in as BepInEx would and plays a training session of the game
// stand-in, holding taunt for one second.
using System;
using System.Reflection;
using Nick;
using UnityEngine;

namespace BMTrainingResetter.Example;

public static class Program
{
    /// <summary>
    /// Loads the plug-in before any TrainingUI method runs, so the patches are in place. Prepare is
    /// called only after both fighters stand at their starting spots, because the tests expect a
    /// reset to return each fighter to where it stood then.
    /// </summary>
    public static void Main()
    {
        Load();
        var game = new GameInstance();
        var input = new MenuInput();
        var ui = new TrainingUI(game, input);
        // Both fighters have a CPU part, but only the second has IsCPU set, so Print labels the
        // first as the player.
        var fighters = new[] { Fighter(game, 0, -4f, new GameAgentCPU()), Fighter(game, 1, 4f, new GameAgentCPU { IsCPU = true }) };
        ui.Prepare();

        foreach (var fighter in fighters)
        {
            // Moves each fighter off its start: the fighter at x = -4 goes to (2, 3) and the one
            // at 4 goes to (-2, 3). Damage is set to 75 so that a reset is visible.
            fighter.Movement.TeleportTo(new Vector2(-fighter.Movement.MovementState.worldPos.x / 2f, 3f));
            fighter.Combat.DamageTaken = 75f;
        }
        Print("Before", fighters);

        input.LastController.TauntHeld = true;
        // 60 updates stand for one second; the tests show the reset fires on the 49th held update.
        for (int i = 0; i < 60; i++)
        {
            ui.UpdateUI();
        }
        Print("After", fighters);
    }

    // BepInEx creates the plug-in and Unity calls its private Awake.
    public static void Load()
    {
        // If Plugin had no private instance Awake, GetMethod would give null and Invoke would
        // throw. Each call builds a new Plugin, which reads its config again.
        typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new Plugin(), null);
    }

    public static GameAgent Fighter(GameInstance game, int slot, float x, GameAgentCPU cpu)
    {
        // Stores the agent in the game's slot and returns it; the slot must be 0 to 3, because
        // Agents has four entries. The state machine starts in "idle".
        return game.Agents[slot] = new GameAgent
        {
            Context = game,
            Movement = new GameAgentMovement { MovementState = { worldPos = new Vector2(x, 0f) } },
            CPU = cpu,
            StateMachine = new GameAgentStateMachine("idle", "respawn"),
            Combat = new GameAgentCombat()
        };
    }

    private static void Print(string when, GameAgent[] fighters)
    {
        foreach (var fighter in fighters)
        {
            Console.WriteLine($"{when} the hold: {(fighter.CPU.IsCPU ? "CPU" : "player")} at {fighter.Movement.MovementState.worldPos}, damage {fighter.Combat.DamageTaken}, state {fighter.StateMachine.CurrentState}");
        }
    }
}
