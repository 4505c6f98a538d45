// Stand-in for the game's classes that the plug-in uses. The game is not rebuilt: a host sets up the
// match, holds the taunt button and calls the UI each frame.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Nick;

public class TrainingUI
{
    public enum State
    {
        Inactive,
        Active
    }

    // Read by the plug-in's patches as ___context, ___state and ___input.
#pragma warning disable CS0414
    private GameInstance context;
    private State state;
    private MenuInput input;
#pragma warning restore CS0414

    public TrainingUI(GameInstance context, MenuInput input)
    {
        this.context = context;
        this.input = input;
    }

    // Not inlined, so that callers reach Harmony's patches.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Prepare()
    {
        state = State.Active;
    }

    // The game's per-frame UI work is not rebuilt.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateUI()
    {
    }
}

public class MenuInput
{
    public GameController LastController { get; } = new GameController();
}

public class GameController
{
    public bool TauntHeld;

    public void PollIntoState(ref GameInputState state)
    {
        if (TauntHeld)
        {
            state.taunt = GameInputState.btnState.heldOn;
        }
    }
}

public class GameInputState
{
    public enum btnState
    {
        off,
        heldOn
    }

    public btnState taunt;

    public void reset()
    {
        taunt = btnState.off;
    }
}

public class GameInstance
{
    public bool criticalKOs;
    public readonly GameAgent[] Agents = new GameAgent[4];

    public bool GetAgentFromPlayerIndex(int index, out GameAgent agent) => (agent = Agents[index]) != null;
}

// A part that a fighter lacks is null.
public class GameAgent
{
    public GameInstance Context;
    public GameAgentMovement Movement;
    public GameAgentCPU CPU;
    public GameAgentStateMachine StateMachine;
    public GameAgentCombat Combat;

    public bool TryGetMovement(out GameAgentMovement movement) => (movement = Movement) != null;

    public bool TryGetCPU(out GameAgentCPU cpu) => (cpu = CPU) != null;

    public bool TryGetStateMachine(out GameAgentStateMachine stateMachine) => (stateMachine = StateMachine) != null;

    public bool TryGetCombat(out GameAgentCombat combat) => (combat = Combat) != null;
}

public class GameAgentMovement
{
    public MovementState MovementState = new MovementState();
    public Vector2? EffectPlayedAt;

    public void TeleportTo(Vector2 position)
    {
        MovementState.worldPos = position;
    }

    public void EffectTeleport()
    {
        EffectPlayedAt = MovementState.worldPos;
    }
}

public class MovementState
{
    public Vector2 worldPos;
}

public class GameAgentCPU
{
    public bool IsCPU;
}

public class GameAgentStateMachine
{
    private readonly string[] states;

    public GameAgentStateMachine(params string[] states)
    {
        this.states = states;
        CurrentState = states[0];
    }

    public string CurrentState { get; private set; }

    public int GetStateId(string name) => Array.IndexOf(states, name);

    public void CancelToState(int id)
    {
        CurrentState = states[id];
    }
}

public class GameAgentCombat
{
    public float DamageTaken { get; set; }
    public float CriticalRespawnHeal;
    public float CriticalRespawnMaxDamage;
    public SAEventKO.KO lastKOtype;
}

public class SAEventKO
{
    public enum KO
    {
        Normal,
        Final
    }
}
