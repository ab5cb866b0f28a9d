/*
 * Rolls a physics wheel from player input and keeps the visible body, camera target and UI on the
 * wheel. Input callbacks are ignored unless this client owns the view; they store scaled move
 * values and the brake state, or apply a jump impulse. FixedUpdate turns the stored values into
 * torque about the camera target's axes. Update moves the other transforms onto the wheel and
 * copies the main camera's yaw onto the camera target.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.InputSystem;

public class DroneMovement : CanFireBullets
{
    #region Serialized Fields
    
    [SerializeField] public GameObject wheel;
    public Rigidbody wheelRigidBody;
    public Transform rootBody;
    private Transform _camAccess;
    public Transform camTarget;
    public Transform playerUI;
    public Transform jumpForcePoint;

    [SerializeField] public float movementSpeed;
    [SerializeField] public float brakingForce;
    [SerializeField] public float jumpForce;
    
    #endregion

    private float _forwardInput;
    private float _strafeInput;
    private bool _brakingInput;

    // Start is called before the first frame update
    #region Private Methods

    private void Start()
    {
        wheelRigidBody = wheel.GetComponent<Rigidbody>();
        if (Camera.main is not null)
        {
            _camAccess = Camera.main.transform;
        }
    }

    private void OnMove(InputValue i)
    {
        if (!photonView.IsMine) { return; }
        Vector3 dir = i.Get<Vector2>();
        _forwardInput = dir.y * movementSpeed;
        _strafeInput = dir.x * movementSpeed;
    }

    private void OnBrake(InputValue i)
    {
        if (!photonView.IsMine) { return; }
        _brakingInput = i.isPressed;
    }

    private void OnJump()
    {
        if (!photonView.IsMine) { return; }
        wheelRigidBody.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
    }

    #endregion

    public override void FixedUpdate()
    {
        // Forward input spins the wheel about the camera's right axis, and strafe input spins it
        // about the forward axis with its sign flipped.
        wheelRigidBody.AddTorque(camTarget.right * _forwardInput);
        wheelRigidBody.AddTorque(camTarget.forward * (_strafeInput * -1f));

        if (_brakingInput)
        {
            ApplyBrake(wheelRigidBody);
        }
        base.FixedUpdate();
    }

    private static void ApplyBrake(Rigidbody droneWheel)
    {
        
        // While braking is held, each physics step zeroes angular velocity outright, so the spin
        // stops at once instead of slowing.
        droneWheel.angularVelocity = Vector3.zero;
    }

    public override void Update()
    {
        TransformSync();
    }

    private void TransformSync()
    {
        Vector3 wheelPos = wheel.transform.position;
        rootBody.position = wheelPos;
        camTarget.position = wheelPos;
        // Only the camera's yaw is copied, which keeps the target level so the torque axes stay
        // horizontal.
        camTarget.eulerAngles = new Vector3(0, _camAccess.eulerAngles.y,0);
        playerUI.position = wheelPos;
    }
}
