/*
 * Animator state behaviour that overrides no callbacks, so does nothing.
 */
using UnityEngine;

public class TransitionController : StateMachineBehaviour
{
}
