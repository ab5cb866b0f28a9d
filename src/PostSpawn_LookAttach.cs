using UnityEngine;

public class PostSpawn_LookAttach : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Camera.main must exist every frame. This turns the object's forward axis toward the
        // camera.
        gameObject.transform.LookAt(Camera.main.transform);
    }
}
