/*
 * Debug fly camera built on SideviewCamera. Update reads the mouse-look, lock-on, movement and
 * field-of-view axes, and FixedUpdate turns the stored movement vector into rigidbody force.
 * Holding FreeLock keeps the view aimed at a point picked by a raycast, and releasing it resumes
 * free look from the current pitch. The camera also moves behind the player when the game mode
 * reports that the player pawn was created.
 */
using UnityEngine;

public class FreeCamera : SideviewCamera
{
    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }

    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float sensitivityX = 15.0f;
    public float sensitivityY = 15.0f;

    public float minimumX = -360.0f;
    public float maximumX = 360.0f;

    public float minimumY = -60.0f;
    public float maximumY = 60.0f;

    protected float rotationY = 0.0f;
    protected Vector3 m_velocity;
    public float m_moveSpeed = 1.0f;
    public float m_moveDamping = 1.0f;

    public bool m_clampToAnalog = false;
    public bool m_useLocalSpace = false;
    protected Vector3 m_directionVector;
    public float m_fovChangeSpeed = 0.7f;

    protected bool m_hasLock = false;
    protected Vector3 m_lockTarget = Vector3.zero;

    protected void Start()
    {
        // Rotation is frozen so that forces from FixedUpdate move the camera without physics
        // spinning it.
        if (rigidbody)
        {
            rigidbody.freezeRotation = true;
        }

        m_shakeDebrisEmitters = GetComponentsInChildren<ParticleEmitter>();
        m_audioListener = GetComponentInChildren<AudioListener>();

        ResetCamera();
    }

    public void ForceSnap()
    {
        m_snapCamera = true;
    }

    protected void OnEnable()
    {
        if (JALTAVELMonoBehaviour.gameMode != null)
        {
            // Subscribed here and removed in OnDisable, so a disabled camera receives no pawn
            // callbacks.
            JALTAVELMonoBehaviour.gameMode.m_pawnCreatedCallbacks += OnPawnCreated;
        }
    }

    protected void OnDisable()
    {
		if (JALTAVELMonoBehaviour.gameMode != null)
		{
	        JALTAVELMonoBehaviour.gameMode.m_pawnCreatedCallbacks -= OnPawnCreated;
		}
    }

    protected void OnPawnCreated(GameObject obj)
    {
        if (obj == player)
        {
            Vector3 pos = obj.transform.position;
            // Places the camera 10 units back along -z from the newly created player.
            pos.z -= 10f;
            transform.position = pos;
        }
    }

    void LateUpdate()
    {

    }

    void Update()
    {
        if (Input.GetButton("FreeLock"))
        {
            // The raycast happens only on the press frame. While the button is held, the stored
            // hit point is looked at, and a miss clears the lock.
            if (Input.GetButtonDown("FreeLock"))
            {
                RaycastHit hit;
                if (Physics.Raycast(transform.position, 
                    transform.forward, out hit, Mathf.Infinity, 
                    JALTAVELMonoBehaviour.kJALTAVELBeamWeaponRaycastLayers))
                {
                    m_hasLock = true;
                    m_lockTarget = hit.point;

                    Debug.Log("Locking " + hit.collider.name);
                }
                else
                {
                    m_hasLock = false;
                }
            }

            if (m_hasLock)
            {
                transform.LookAt(m_lockTarget);
            }
        }
        else
        {

            if (Input.GetButtonUp("FreeLock"))
            {
                // Rebuilds the pitch accumulator from the current rotation, so free look continues
                // from where the lock left the view instead of snapping back.
                rotationY = -transform.rotation.eulerAngles.x;
            }

            if (axes == RotationAxes.MouseXAndY)
            {
                float rotationX = transform.localEulerAngles.y + Input.GetAxis("FreeAimX") * sensitivityX;

                rotationY += Input.GetAxis("FreeAimY") * sensitivityY;

                transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
            }
            else if (axes == RotationAxes.MouseX)
            {
                transform.Rotate(0, Input.GetAxis("FreeAimX") * sensitivityX, 0);
            }
            else
            {
                rotationY += Input.GetAxis("FreeAimY") * sensitivityY;
                // Only this single-axis mode clamps pitch; the MouseXAndY branch lets rotationY
                // grow without limit.
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                transform.localEulerAngles = new Vector3(-rotationY,
                    transform.localEulerAngles.y, 0);
            }
        }

        Vector3 v = new Vector3(Input.GetAxis("FreeMoveX"), Input.GetAxis("FreeMoveY"), Input.GetAxis("FreeMoveZ") + Input.GetAxis("FreeMoveZ2"));
        m_directionVector = v * m_moveSpeed;

        if (m_useLocalSpace)
        {
            m_directionVector = transform.TransformDirection(m_directionVector);
        }

        float fov = Input.GetAxis("FreeFov");
        // FOV changes by m_fovChangeSpeed per second of full axis input. The result is copied to
        // the camera on the DofCamera-tagged object so both keep the same projection.
        camera.fov += fov * m_fovChangeSpeed * Time.deltaTime;

        GameObject obj = GameObject.FindGameObjectWithTag("DofCamera");
        if (obj != null)
        {
            obj.camera.fov = camera.fov;
        }
    }

    void FixedUpdate()
    {
        if (rigidbody)
        {
            rigidbody.AddForce(m_directionVector);

            if (m_clampToAnalog)
            {
                // Clamped mode caps speed at the magnitude of the input force and uses no drag:
                // one axis at 1 with m_moveSpeed 1 limits speed to 1. Otherwise, drag of
                // m_moveDamping slows the camera.
                rigidbody.velocity = Vector3.ClampMagnitude(rigidbody.velocity, m_directionVector.magnitude);
                rigidbody.drag = 0;
            }
            else
            {
                rigidbody.drag = m_moveDamping;
            }
        }
    }
}
