using UnityEngine;

/// <summary>
/// Holds no state and does nothing at runtime, because both lifecycle methods are empty.
/// </summary>
public class DroneJump : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
