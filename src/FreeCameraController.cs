/*
 * Turns a player's view into a free-flying debug camera. On start it takes control away from the
 * player given by m_playerID, points that player's SideviewCamera lock-on at this object and shows
 * every CameraArea debug volume, and OnDisable undoes each of those steps. Each frame Update moves
 * this object in the world XY plane from the input controller, can deal radial damage at its
 * position, and drags the player's pawn along with it. m_playerID must be set before Start,
 * because Start, OnDisable, Update and GetCameraForMe all look up the player and camera by it.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Core/Debugging/FreeCameraController")]
public class FreeCameraController : JALTAVELMonoBehaviour
{
    public RadialDamageType			m_damageType;

    // Properties.
    public int controllerID { get { return m_controllerID; } set { m_controllerID = value; } }
    public int playerID { get { return m_playerID; } set { m_playerID = value; } }

    // Protected.
    protected int	m_controllerID;
    protected int	m_playerID;

    public float	m_moveSpeed = 10;
	public int		m_damage = 100;

    protected void Start()
    {
        // Deactivate player controller and control of player pawn if found.
        SideviewPlayerController playerController = GetControllerForPlayer(m_playerID);
        if (playerController != null)
        {
            playerController.enabled = false;
            if (playerController.pawn != null)
            {
                playerController.pawn.enabled = false;
                // Starting at the pawn's position keeps the camera where the player was instead of
                // wherever this object was spawned.
                transform.position = playerController.pawn.transform.position;
            }

            // Disable damage for player.
            playerController.GetComponent<HittableObject>().enabled = false;
		}

        // Setup camera destinations.
        var newCam = GetCameraForMe();
        if (newCam != null)
        {
            // Update camera destination.
		    newCam.m_lockOnTarget = transform;
        }

        // Every CameraArea in the scene is switched, not just the one the camera sits in;
        // OnDisable switches them all back off.
        var foundAreas = (CameraArea[])FindObjectsOfType(typeof(CameraArea));
        for (var i = 0; i < foundAreas.Length; i++)
        {
            foundAreas[i].m_areaSettings.m_alwaysShowDebugVolumes = true;
        }
    }

    protected void OnDisable()
    {
        // activate player controller and control of player pawn if found.
        SideviewPlayerController playerController = GetControllerForPlayer(m_playerID);
        if (playerController != null)
        {
            playerController.enabled = true;
            if (playerController.pawn != null)
            {
                playerController.pawn.enabled = true;
            }

            // Enable damage for player.
            playerController.GetComponent<HittableObject>().enabled = true;
        }

        // Clear camera destination.
        var newCam = GetCameraForMe();
        if (newCam != null)
        {
            // Update camera destination.
            newCam.m_lockOnTarget = null;
		}

        var foundAreas = (CameraArea[])FindObjectsOfType(typeof(CameraArea));
        for (var i = 0; i < foundAreas.Length; i++)
        {
            foundAreas[i].m_areaSettings.m_alwaysShowDebugVolumes = false;
        }
    }

    protected SideviewCamera GetCameraForMe()
    {
        var teleCam = gameManager.cameraManager;
        Camera theCam;
        // With no managed cameras the scene's initial camera is used; otherwise the entry at index
        // m_playerID, so a player ID of 1 picks the second managed camera.
        if (teleCam.numManagedCameras == 0)
        {
            theCam = teleCam.initialCamera;
        }
        else
        {
            theCam = teleCam.managedCameras[m_playerID];
        }

        if (theCam != null)
        {
            return theCam.GetComponent<SideviewCamera>();
        }

        return null;
    }

    protected virtual void Update()
    {
        // Just a basic debug cam controller!

        // Movement.
        float horz = inputController.movement.x;
        float vert = inputController.movement.y;

        var newPos = new Vector3(horz, vert, 0);
        // Scaling by deltaTime makes m_moveSpeed units per second: full right input at speed 10
        // and a 0.02 s frame moves 0.2 units.
        newPos *= m_moveSpeed * Time.deltaTime;
        transform.Translate(newPos, Space.World);

        // Other.
        if (inputController.trigger1)
        {
            JALTAVELMonoBehaviour.CauseRadialDamage(m_damage, transform.position, this, m_damageType);
        }
		
		// Destroying the game object runs OnDisable, which hands control and the camera back to
		// the player.
		if (inputController.toggleFlashlight)
        {
			// quit.
            Destroy(gameObject);
        }

		// Move the player to the camera's position.
		SideviewPlayerController playerController = JALTAVELMonoBehaviour.GetControllerForPlayer(m_playerID);
        if (playerController != null)
        {
            if (playerController.pawn != null)
            {
                // Done every frame so the pawn, half a unit above the camera, follows it around.
                playerController.pawn.transform.position = transform.position + new Vector3(0, 0.5f, 0);
            }
        }
	}

    protected void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "CameraIcon32x32.tga");
    }
}
