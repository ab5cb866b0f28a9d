/*
 * Counts SecondsLeft down at twice real time and destroys the GameObject at zero.
 */
using UnityEngine;

public class DestroyOnFinished : MonoBehaviour
{
    public float SecondsLeft;

    private void Update()
    {
        if (SecondsLeft > 0)
            SecondsLeft -= 2f * Time.deltaTime;
        else
            Destroy(gameObject);
    }
}
