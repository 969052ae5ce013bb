/*
 * Builds split-screen cameras by cloning the main camera and chooses which CameraArea applies at a
 * position. Init must run first, since SetNumManagedCameras does nothing until a camera has been
 * captured. SetNumManagedCameras rebuilds the active slots and lays out each viewport from the
 * shared count and orientation. CollectCameraAreas fills the cache that GetArea searches,
 * forceArea overrides that search, and Constrain clamps a position to the current area or its
 * group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraManager {
	public enum AreaTransition { Interpolate, Snap }

	protected Camera m_initialCamera;
	protected int m_numManagedCameras;
	protected bool m_verticalSplitScreen = true;

	/// <summary>
	/// One slot per possible player; slots at or beyond m_numManagedCameras are kept null.
	/// </summary>
	protected Camera[] m_managedCameras = new Camera[GameManager.MaxPlayerConnections];

	protected CameraArea m_forceArea;
	protected AreaTransition m_areaTransition;

	/// <summary>
	/// Null until CollectCameraAreas runs and again after FlushCameraAreas; GetArea then returns
	/// null unless forceArea is set.
	/// </summary>
	protected CameraArea[] m_cameraAreas;

	#region Properties
	public Camera initialCamera { get { return m_initialCamera; } }
	public int numManagedCameras { get { return m_numManagedCameras; } }

	public bool verticalSplitScreen { get { return m_verticalSplitScreen; } }
	public Camera[] managedCameras { get { return m_managedCameras; } }

	public AreaTransition areaTransition { get { return m_areaTransition; } set { m_areaTransition = value; } }

	public CameraArea forceArea { get { return m_forceArea; } set { m_forceArea = value; } }
	#endregion

	public void Init() {
		m_initialCamera = Camera.main;
		m_areaTransition = AreaTransition.Interpolate;
	}

	/// <summary>
	/// Returns true only when the count changed and Init captured a camera; throws if the count
	/// exceeds the player limit.
	/// </summary>
	public bool SetNumManagedCameras(int numActive) {
		if (numActive > GameManager.MaxPlayerConnections) {
			throw new ArgumentException();
		}

		// Bail if the number of managed cameras hasn't changed.
		if (numActive == m_numManagedCameras) {
			return false;
		}

		// Bail if the initial camera hasn't been set
		if (m_initialCamera == null) {
			return false;
		}

		// Stored before the loop because SetSplitScreenMode divides by this count when sizing each
		// viewport.
		m_numManagedCameras = numActive;

		for (int i = 0; i < GameManager.MaxPlayerConnections; i++) {
			// Every active slot is recreated from the initial camera, even one that already held a
			// camera.
			if (i < m_numManagedCameras) {
				if (m_managedCameras[i] != null) {
					UnityEngine.Object.Destroy(m_managedCameras[i].gameObject);
				}

				m_managedCameras[i] = (Camera)GameObject.Instantiate(m_initialCamera);
				SetSplitScreenMode(i, m_verticalSplitScreen);
				m_managedCameras[i].enabled = true;
				m_managedCameras[i].gameObject.SetActiveRecursively(true);
			} else if (m_managedCameras[i] != null) {
				UnityEngine.Object.Destroy(m_managedCameras[i].gameObject);
				m_managedCameras[i] = null;
			}
		}


		// Initial camera needs to be always active so its camera area settings can be used for all cameras.
		// ...unless there are no more players, in which case it needs to be in control.
		if (m_initialCamera != null) {
			if (m_numManagedCameras == 0) {
				SetCameraActive(m_initialCamera, true);
			} else if (m_numManagedCameras > 0) {
				SetCameraActive(m_initialCamera, false);
			}
		}

		return true;
	}

	/// <summary>
	/// Toggles the camera and, for a SideviewCamera, the game object of its audio listener, so a
	/// disabled camera also stops listening.
	/// </summary>
	protected void SetCameraActive(Camera cam, bool active) {
		cam.enabled = active;
		SideviewCamera sideViewCam = cam.GetComponent<SideviewCamera>();
		if (sideViewCam != null) {
			sideViewCam.audioListener.gameObject.active = active;
		}
	}

	public void SetSplitScreenMode(bool verticalSplitScreen) {
		if (verticalSplitScreen == m_verticalSplitScreen) {
			return;
		}
		m_verticalSplitScreen = verticalSplitScreen;
		
		for (int i = 0; i < m_numManagedCameras; i++) {
			SetSplitScreenMode(i, m_verticalSplitScreen);
		}
	}

	public void SetSplitScreenMode(int cameraNum, bool verticalSplitScreen) {
		if (cameraNum > GameManager.MaxPlayerConnections) {
			throw new ArgumentException();
		}

		if (m_managedCameras[cameraNum] != null) {
			Rect rect;
			// With 2 vertical cameras, camera 1 gets x 0.5 and width 0.5; a horizontal split
			// stacks the cameras along y instead.
			if (m_numManagedCameras != 4) {
				if (m_verticalSplitScreen) {
					rect = new Rect((((float)cameraNum) / ((float)m_numManagedCameras)), 0, 1.0f / m_numManagedCameras, 1);
				} else {
					rect = new Rect(0, (((float)cameraNum) / ((float)m_numManagedCameras)), 1, 1.0f / m_numManagedCameras);
				}
			} else {
				// Four cameras form a 2x2 grid: camera 3 gives x 1 and y 1, so its rect is (0.5,
				// 0.5, 0.5, 0.5).
				int columns = m_numManagedCameras / 2;
				int x = cameraNum % columns;
				int y = cameraNum / columns;
				rect = new Rect((float)x / columns, (float)y / columns, 1.0f / columns, 1.0f / columns);
			}

			m_managedCameras[cameraNum].rect = rect;
		}
	}

	/// <summary>
	/// Returns the camera number for the camera, -1 if the camera is not managed.
	/// </summary>
	public int IsCameraManaged(Camera cam) {
		for (int i = 0; i < m_managedCameras.Length; i++) {
			if (m_managedCameras[i] == cam) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Gets the active camera area that contains the specified point,
	/// or, if a currenarea is supplied.
	/// </summary>
	/// <returns>
	/// Returns the camera area with the highest importance curent area otherwise.
	/// </returns>
	public CameraArea GetArea(Vector3 position, CameraArea currentArea) {
		// A forced area wins regardless of position.
		if (forceArea != null) {
			return forceArea;
		}

		if (m_cameraAreas == null) {
			return null;
		}

		CameraArea maxPriArea = null;

		for (int s = 0; s < m_cameraAreas.Length; s++) {
			CameraArea area = m_cameraAreas[s];

			if (area.enabled && area.IsInsideArea(position)) {
				// Importance must be strictly higher, so among equal-importance areas the first in
				// the array is kept. A current area that is active and still contains the point
				// can only be displaced by higher importance; for example, a current importance of
				// 5 blocks candidates of 3 or 5.
				bool higherImportance = maxPriArea == null || area.importance > maxPriArea.importance;
				bool curVolumeReplacable = currentArea == null || !currentArea.gameObject.active || area.importance > currentArea.importance || !currentArea.IsInsideArea(position);
				if (higherImportance && curVolumeReplacable) {
					maxPriArea = area;
				}
			}
		}

		// Keep current settings when not in a special volume
		if (maxPriArea == null) {
			maxPriArea = currentArea;
		}

		return maxPriArea;
	}

	/// <summary>
	/// currentArea must be non-null, since its transform is read first.
	/// </summary>
	public Vector3 Constrain(Vector3 position, CameraArea currentArea) {
		Transform parent = currentArea.transform.parent;
		if (parent != null) {
			CameraAreaGroup group = currentArea.group;
			if (group != null && Application.isPlaying) {
				GameObject player = GameObject.FindWithTag("Player");

				Vector3 constrainedPosition = Vector3.zero;
				// A negative distance marks that no candidate has been accepted yet; if every
				// candidate is skipped, Vector3.zero is returned.
				float constrainedSqrDist = -1;

				// Picks the group area whose clamped point is closest to the input, skipping other
				// areas when the group reports that point blocked from the player; the current
				// area is never skipped.
				foreach (CameraArea cameraArea in group.cameraAreas) {
					Vector3 tempPosition = cameraArea.Constrain(position);
					float sqrDist = Vector3.SqrMagnitude(tempPosition - position);
					if (sqrDist < constrainedSqrDist || constrainedSqrDist < 0) {
						if (player != null) {
							Vector3 playerPos = player.transform.position;
							if (cameraArea != currentArea && group.IsBlocked(tempPosition, playerPos)) {
								continue;
							}
						}
						constrainedPosition = tempPosition;
						constrainedSqrDist = sqrDist;
					}
				}
				return constrainedPosition;
			}
		}
		// Default behaviour
		return currentArea.Constrain(position);
	}

	public void CollectCameraAreas() {
		// Find camera other camera areas.
		GameObject[] cameraAreaObjects = GameObject.FindGameObjectsWithTag("CameraArea");
		List<CameraArea> cameraAreas = new List<CameraArea>(cameraAreaObjects.Length);
		foreach (GameObject cameraAreaObject in cameraAreaObjects) {
			CameraArea cameraArea = cameraAreaObject.GetComponent<CameraArea>();
			// Areas with negative importance are left out, so GetArea never considers them.
			if (cameraArea != null && cameraArea.m_areaSettings.m_importance >= 0) {
				cameraAreas.Add(cameraArea);
			}
		}

		m_cameraAreas = cameraAreas.ToArray();
	}

	public void FlushCameraAreas() {
		m_cameraAreas = null;
	}
}
