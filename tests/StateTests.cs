/*
 * Checks that InGameStateMachine starts its first listed state on build unless standBy is set,
 * starts another state through SetState, and adds to ArenaTime as the engine runs.
 */
using UnityEngine;
using Xunit;

public class StateTests : EngineTest
{
    // State 0 begins from Awake unless standBy; SetState begins another; ArenaTime counts fixed time.
    [Fact]
    public void StateMachineBeginsStateZeroAndCountsArenaTime()
    {
        var begun = new List<string>();
        // Each build adds two states in order, and each state's start event writes its name into
        // the shared begun list.
        InGameStateMachine Machine(bool standBy)
        {
            InGameStateMachine machine = null;
            Engine.Build(() =>
            {
                machine = new GameObject("Machine").AddComponent<InGameStateMachine>();
                machine.standBy = standBy;
                foreach (var name in new[] { "first", "second" })
                {
                    var state = machine.gameObject.AddComponent<InGameState>();
                    state.eventStart.AddListener(() => begun.Add(name));
                    machine.states.Add(state);
                }
            });
            return machine;
        }

        Machine(standBy: true);
        Assert.Empty(begun);
        // Reset discards the first machine but begun is kept, so the checks that follow hold only
        // because the standBy machine started nothing.
        Engine.Reset();
        var machine = Machine(standBy: false);
        Assert.Equal(new[] { "first" }, begun);
        machine.SetState(machine.states[1]);
        Assert.Equal(new[] { "first", "second" }, begun);
        Engine.Run(0.5f);
        Assert.Equal(0.5f, InGameStateMachine.ArenaTime, 3);
    }
}
