/*
 * Counts ArenaTime in a static field that is reset on Awake and advanced by each physics step.
 * Unless standBy is set, Awake starts the first listed state. SetState records a state and calls
 * its BeginState at once.
 */
using System.Collections.Generic;
using Photon.Pun;
using Sirenix.OdinInspector;
using UnityEngine;

public class InGameStateMachine : SerializedMonoBehaviour
{
    const string DetailedDescription = "No universal game logic occurs outside of states, starting with State 0\n" +
                                       "States will self-manage state logic until they change states.\n" +
                                       "Close More Info";

    public bool standBy;
    public static float ArenaTime;
    public List<InGameState> states;
    private InGameState _currentState;

    private void Awake()
    {
        ArenaTime = 0;
        if (!standBy)
        {
            // When standBy is off, states must hold at least one entry, or this index throws.
            SetState(states[0]);
        }
    }

    private void FixedUpdate()
    {
        ArenaTime += Time.fixedDeltaTime;
    }

    public void SetState(InGameState newState)
    {
        _currentState = newState;
        _currentState.BeginState();
    }
}
