/*
 * Drives TrainingUI through the plug-in's patches using hand-built fighters. Each test places
 * fighters in the game's slots and calls Prepare. It then moves and damages them, holds taunt for
 * a number of updates, and checks position, teleport effect, state and damage. xUnit makes a new
 * instance for each test, so the game, input and UI are fresh each time. Only the patches and the
 * hold timer are shared, and the constructor resets both. Each update appears to count as 1/60 s:
 * 48 held updates do not reset anything and the 49th does.
 */
using BMTrainingResetter.Example;
using HarmonyLib;
using Nick;
using UnityEngine;
using Xunit;

namespace BMTrainingResetter.Tests;

public class TrainingTests
{
    private readonly GameInstance game = new GameInstance();
    private readonly MenuInput input = new MenuInput();
    private readonly TrainingUI ui;

    public TrainingTests()
    {
        Host.Load();
        // The static hold timer would carry a short hold over from another test.
        Traverse.CreateWithType("BMTrainingResetter.Patches.TrainingUI_UpdateUI").Field("tauntHeldTimer").SetValue(0f);
        ui = new TrainingUI(game, input);
    }

    private GameAgent Fighter(int slot, float x, GameAgentCPU cpu) => Program.Fighter(game, slot, x, cpu);

    /// <summary>
    /// Position (9, 5) and damage 120 differ from every recorded spot and from zero, so a reset
    /// shows up in each checked value.
    /// </summary>
    private static void Fight(params GameAgent[] fighters)
    {
        foreach (var fighter in fighters)
        {
            fighter.Movement.TeleportTo(new Vector2(9f, 5f));
            fighter.Combat.DamageTaken = 120f;
        }
    }

    /// <summary>
    /// The taunt stays held after the loop, and the input is shared by every TrainingUI built on it
    /// in this test.
    /// </summary>
    private void HoldTaunt(TrainingUI on, int updates)
    {
        input.LastController.TauntHeld = true;
        for (int i = 0; i < updates; i++)
        {
            on.UpdateUI();
        }
    }

    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 2)] // an agent without a CPU part counts as the player; slot 1 stays empty
    public void HeldTaunt_PutsEachFighterBackOnItsRecordedSpot(bool playerHasCPUPart, int cpuSlot)
    {
        var player = Fighter(0, -3f, playerHasCPUPart ? new GameAgentCPU() : null);
        var cpu = Fighter(cpuSlot, 4f, new GameAgentCPU { IsCPU = true });
        ui.Prepare();
        Fight(player, cpu);

        HoldTaunt(ui, 60);

        // Each spot is the (x, 0) that Fighter gave the agent before Prepare. The teleport effect
        // must play at that spot, and the state machine must end in "respawn", which is id 1.
        foreach (var (fighter, spot) in new[] { (player, new Vector2(-3f, 0f)), (cpu, new Vector2(4f, 0f)) })
        {
            Assert.Equal(spot, fighter.Movement.MovementState.worldPos);
            Assert.Equal(spot, fighter.Movement.EffectPlayedAt);
            Assert.Equal("respawn", fighter.StateMachine.CurrentState);
            Assert.Equal(0f, fighter.Combat.DamageTaken);
        }
    }

    /// <summary>
    /// The expected values fit the damage minus the heal of 50, kept between 0 and the cap of 60:
    /// 120 gives 70, capped to 60, and 30 gives -20, raised to 0. A Final KO gives 0 whatever the
    /// damage.
    /// </summary>
    [Theory]
    [InlineData(SAEventKO.KO.Normal, 120f, 60f)]
    [InlineData(SAEventKO.KO.Normal, 30f, 0f)]
    [InlineData(SAEventKO.KO.Final, 120f, 0f)]
    public void HeldTaunt_WithCriticalKOs_HealsLikeARespawnUnlessTheKOWasFinal(SAEventKO.KO lastKO, float damage, float expected)
    {
        game.criticalKOs = true;
        var player = Fighter(0, 0f, null);
        player.Combat.CriticalRespawnHeal = 50f;
        player.Combat.CriticalRespawnMaxDamage = 60f;
        player.Combat.lastKOtype = lastKO;
        player.Combat.DamageTaken = damage;
        ui.Prepare();

        HoldTaunt(ui, 60);

        Assert.Equal(expected, player.Combat.DamageTaken);
    }

    [Fact]
    public void Taunt_ResetsNothingWhileInactiveNorBeforeTheHoldPasses0_8s()
    {
        var player = Fighter(0, 1f, null);
        ui.Prepare();
        Fight(player);

        // This second TrainingUI never had Prepare called, so it stays Inactive. The later
        // assertions only pass if neither its 60 updates, nor 48 held updates, nor the hold after
        // a one-update release resets anything.
        HoldTaunt(new TrainingUI(game, input), 60);
        HoldTaunt(ui, 48);
        input.LastController.TauntHeld = false;
        ui.UpdateUI();
        HoldTaunt(ui, 48);
        Assert.Equal(new Vector2(9f, 5f), player.Movement.MovementState.worldPos);
        Assert.Equal(120f, player.Combat.DamageTaken);

        HoldTaunt(ui, 1);
        // The 49th consecutive held update passes 0.8 s and resets the fighter to its spot.
        Assert.Equal(new Vector2(1f, 0f), player.Movement.MovementState.worldPos);
    }
}
