using UnityEngine;

/// <summary>
/// Scene references for the opening cutscene; the level script toggles the camera areas and places
/// the player from here.
/// </summary>
[System.Serializable]
public class C4L2_Intro
{
    // Intro camera area
    public BoxCameraArea m_cameraArea;
    // Flares
    public SpawningPoint[] m_flare;
    // Player's location after intro events
    public GameObject m_playerLocation;
    // Camera areas after and during the intro
    public BoxCameraArea m_cameraAreaAfterIntro;
    public BoxCameraArea m_cameraAreaDuringIntro;
    
    public GameObject[] m_cutscenePoliceAnims;
}
