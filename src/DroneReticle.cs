/*
 * For the owning client only, moves this object each frame to the point where a ray from the main
 * camera through the pointer hits a collider. When nothing is hit, the object stays where it is.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.InputSystem;

public class DroneReticle : MonoBehaviourPun
{
    public Camera activeCamera;
    public Vector3 mousePosition;

    private void Start()
    {
        activeCamera = Camera.main;
    }

    private void Update() {
        if (!photonView.IsMine) { return; }
        mousePosition = Pointer.current.position.ReadValue();
        if (Physics.Raycast(activeCamera.ScreenPointToRay(Pointer.current.position.ReadValue()),
                out RaycastHit hitData))
        {
            transform.position = hitData.point;
        }
    }
}
