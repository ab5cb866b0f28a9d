/*
 * A game state that raises its configured eventStart when BeginState is called.
 */
using UnityEngine;
using UnityEngine.Events;

public class InGameState : MonoBehaviour
{
   public UnityEvent eventStart;
   
   public void BeginState()
   {
        eventStart.Invoke();
   }
}
