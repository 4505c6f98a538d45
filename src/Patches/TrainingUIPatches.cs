/*
 * Two Harmony postfixes on the training UI share the starting positions held in static fields.
 * After Prepare runs, the first postfix records the world position of each agent that has
 * movement, with CPU agents stored in one slot and every other agent in the other. After each
 * UpdateUI while the state is Active, the second postfix polls the last controller. Once taunt has
 * been held past the threshold, it moves each agent back to its recorded position, cancels it to
 * the "respawn" state and lowers its damage. If Prepare has not run, both positions are still
 * Vector2.zero.
 */
namespace BMTrainingResetter.Patches;

using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using System.Linq;
using Nick;
using MatchTypes = CM.Gameplay.Matches.MatchTypes;
using PlayersManager = CM.Gameplay.Players.PlayersManager;
using UnityEngine;
using static Nick.TrainingUI;
using static Nick.MenuInput;

[HarmonyPatch(typeof(Nick.TrainingUI), nameof(Nick.TrainingUI.Prepare))]
internal class TrainingUI_Prepare
{
    /// <summary>
    /// Written only by the Prepare postfix and read by the UpdateUI postfix. If several agents of
    /// one kind exist, the last index scanned wins.
    /// </summary>
    public static Vector2 startingPosP1 = Vector2.zero;
    public static Vector2 startingPosCPU = Vector2.zero;
    /// <summary>
    /// Harmony fills ___context with the patched instance's private field named context.
    /// </summary>
    static void Postfix(GameInstance ___context)
    {
        // Indices 0 to 3 are probed, and an index with no agent is skipped because the lookup
        // returns false.
        for(int i = 0; i < 4; i++)
        {
            GameAgent targetPlayer;
            if (___context.GetAgentFromPlayerIndex(i, out targetPlayer))
            {
                GameAgentMovement agentMovement;

                if (targetPlayer.TryGetMovement(out agentMovement))
                {
                    GameAgentCPU agentCPU;

                    // An agent counts as CPU only if it has a CPU component and IsCPU is true. Any
                    // other agent, including one with no CPU component, is recorded as the player.
                    if(targetPlayer.TryGetCPU(out agentCPU) && agentCPU.IsCPU)
                    {
                        startingPosCPU = agentMovement.MovementState.worldPos;
                        
                        Plugin.LogDebug(string.Join(" ",
                            $"TrainingUI_Prepare:",
                            $"Recorded starting CPU pos as {startingPosCPU}"
                        ));
                    }
                    else
                    {
                        startingPosP1 = agentMovement.MovementState.worldPos;

                        Plugin.LogDebug(string.Join(" ",
                            $"TrainingUI_Prepare:",
                            $"Recorded starting player pos as {startingPosP1}"
                        ));
                    }
                }
            }
        }
    }
}
[HarmonyPatch(typeof(Nick.TrainingUI), nameof(Nick.TrainingUI.UpdateUI))]
internal class TrainingUI_UpdateUI
{
    /// <summary>
    /// One buffer is reused across updates, so it is reset before each poll to keep the previous
    /// poll's button states from carrying over.
    /// </summary>
    private static GameInputState gameInputState = new GameInputState();
    private static float tauntHeldTimer = 0f;

    static void Postfix(GameInstance ___context, State ___state, MenuInput ___input)
    {
        // Returning here leaves tauntHeldTimer untouched, so a partial hold outside the Active
        // state keeps its accumulated time.
        if(___state != State.Active) { return; }

        gameInputState.reset();
        ___input.LastController.PollIntoState(ref gameInputState);

        // check for taunt inputs
        if(gameInputState.taunt == GameInputState.btnState.heldOn)
        {
            // Assumes a fixed 60 updates per second, so 0.8 s is about 49 consecutive held
            // updates; releasing taunt clears the timer.
            tauntHeldTimer += 1 / 60f;
            if (tauntHeldTimer > 0.8f)
            {
                // The timer is cleared before the reset, so holding taunt continuously triggers
                // another reset after the same delay again.
                tauntHeldTimer = 0;

                Plugin.LogDebug("TrainingUI_UpdateUI: Attempting reset");
                for (int i = 0; i < 4; i++)
                {
                    GameAgent targetPlayer;
                    if (___context.GetAgentFromPlayerIndex(i, out targetPlayer))
                    {
                        // teleport to starting positions
                        GameAgentMovement agentMovement;
                        if (targetPlayer.TryGetMovement(out agentMovement))
                        {
                            GameAgentCPU agentCPU;
                            // This uses the same CPU test as Prepare, so each agent returns to the
                            // slot it was recorded into.
                            if(targetPlayer.TryGetCPU(out agentCPU) && agentCPU.IsCPU)
                            {
                                agentMovement.TeleportTo(TrainingUI_Prepare.startingPosCPU);
                                Plugin.LogDebug($"TrainingUI_UpdateUI: Teleporting CPU to {TrainingUI_Prepare.startingPosCPU}");
                            }
                            else
                            {
                                agentMovement.TeleportTo(TrainingUI_Prepare.startingPosP1);
                                Plugin.LogDebug($"TrainingUI_UpdateUI: Teleporting player to {TrainingUI_Prepare.startingPosP1}");
                            }
                            
                            // This runs after either teleport branch, so CPU and player agents
                            // both get it.
                            agentMovement.EffectTeleport();        
                        }

                        GameAgentStateMachine agentStateMachine;
                        if (targetPlayer.TryGetStateMachine(out agentStateMachine))
                        {
                            // The "respawn" state id is looked up by name on every reset.
                            agentStateMachine.CancelToState(agentStateMachine.GetStateId("respawn"));
                            Plugin.LogDebug("Canceling state machine to respawn state");
                        }

                        GameAgentCombat agentCombat;
                        if (targetPlayer.TryGetCombat(out agentCombat))
                        {
                            // With critical KOs on and a last KO that was not Final, damage is
                            // reduced by the heal and clamped to the range 0 to max. For example,
                            // 120 taken, a heal of 50 and a max of 60 gives 70, which is clamped
                            // to 60.
                            if (targetPlayer.Context.criticalKOs && agentCombat.lastKOtype != SAEventKO.KO.Final)
                            {
                                float damage = agentCombat.DamageTaken;
                                damage -= agentCombat.CriticalRespawnHeal;

                                if (damage > agentCombat.CriticalRespawnMaxDamage)
                                {
                                    damage = agentCombat.CriticalRespawnMaxDamage;
                                }

                                // The lower bound is applied after the upper one, so if the max is
                                // negative the result is 0.
                                if (damage < 0f)
                                {
                                    damage = 0f;
                                }

                                agentCombat.DamageTaken = damage;
                                Plugin.LogDebug($"Reset critical KOs-related stuff");
                            }
                            else
                            {
                                agentCombat.DamageTaken = 0f;
                                Plugin.LogDebug($"Reset damage taken to 0");
                            }                        
                        }
                    }
                }
            }
        }
        else
        {
            tauntHeldTimer = 0;
        }
    }
}
