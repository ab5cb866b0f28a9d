using UnityEngine;

/// <summary>
/// Only holds the SoundPool reference, and both lifecycle methods are empty.
/// </summary>
public class LocalArenaPool : MonoBehaviour
{
    public Transform SoundPool;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
