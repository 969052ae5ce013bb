using System;
using UnityEngine;

/// <summary>
/// A class describing settings for SideviewCamera.
/// Meant to be used as specific and weighted settings for CameraArea.
/// </summary>
[System.Serializable]
public class CameraSettings
{
    public float m_4to3AspectNudge = 0;
    public Vector3 m_cameraOffset = new Vector3(0, 2.0f, -10.0f);
    public Vector3 m_targetOffset = Vector3.zero;
    public AdvancedCameraSettings m_advancedCameraSettings = null;
    public float m_integrationSpeed = 10.0f;

    /// <summary>
    /// Pushes the camera back on z by a third of the nudge times the aspect multiplier, then 0.01
    /// further.
    /// </summary>
    public Vector3 cameraOffset
    {
        get
        {
			Vector3 adjusted = m_cameraOffset;
			// This small nudge is to resolve edge cases occurring sometimes when we come across 16:9/4:3 aspect change.
			adjusted.z *= (1.0f + 0.3333f * m_4to3AspectNudge * SideviewCamera.s_4to3AspectMultiplier);
			adjusted.z -= 0.01f;
            return adjusted;
        }
    }

    public Vector3 targetOffset
    {
        get { return m_targetOffset; }
        set { m_targetOffset = value; }
    }

    public float integrationSpeed
    {
        get { return m_integrationSpeed; }
        set { m_integrationSpeed = value; }
    }

    public static CameraSettings Lerp(CameraSettings from, CameraSettings to, float t)
    {
        // At or past the ends the input object itself is returned, not a copy, so changes to it
        // reach the source.
        if (t <= 0)
            return from;
        else if (t >= 1)
            return to;

        CameraSettings settings = new CameraSettings();

        // Lerps the raw offsets and stores the result in the raw field, so the nudge is
        // applied once when read.
        settings.m_cameraOffset = Vector3.Lerp(from.m_cameraOffset, to.m_cameraOffset, t);
        settings.targetOffset = Vector3.Lerp(from.targetOffset, to.targetOffset, t);
        settings.integrationSpeed = Mathf.Lerp(from.integrationSpeed, to.integrationSpeed, t);
		settings.m_4to3AspectNudge = Mathf.Lerp(from.m_4to3AspectNudge, to.m_4to3AspectNudge, t);
        settings.m_advancedCameraSettings = AdvancedCameraSettings.Lerp(from.m_advancedCameraSettings,
			to.m_advancedCameraSettings, t);

        return settings;
    }
}

/// <summary>
/// A class describing advanced settings for SideviewCamera.
/// Meant to be used as specific and weighted settings for CameraArea.
/// </summary>
[System.Serializable]
public class AdvancedCameraSettings
{
    public float m_lookaheadAmount = 0.5f;
    public float m_lookaheadSpeed = 1.5f;
    public float m_lookaheadLevellingMultiplier = 1.0f;
    
    public Vector2 m_aimAmount = new Vector2(0.5f, 0.5f);
    public float m_aimSpeed = 2.0f;
    
    public float m_jumpAmount = 1.0f;
    public float m_jumpLag = 1.5f;
    
    /// <summary>
    /// Not blended: once inside the blend the target's value is used.
    /// </summary>
    public float m_farClipPlane = -1f;

    public static AdvancedCameraSettings Lerp(AdvancedCameraSettings from, AdvancedCameraSettings to, float t)
    {
        if (t <= 0)
            return from;
        else if (t >= 1)
            return to;

        AdvancedCameraSettings settings = new AdvancedCameraSettings();

        // If either side is null the result holds default values and an error is logged.
        if (from != null && to != null)
        {
            settings.m_lookaheadAmount = Mathf.Lerp(from.m_lookaheadAmount, to.m_lookaheadAmount, t);
            settings.m_lookaheadSpeed = Mathf.Lerp(from.m_lookaheadSpeed, to.m_lookaheadSpeed, t);
            settings.m_aimSpeed = Mathf.Lerp(from.m_aimSpeed, to.m_aimSpeed, t);
    
            settings.m_aimAmount = Vector2.Lerp(from.m_aimAmount, to.m_aimAmount, t);
            settings.m_jumpLag = Mathf.Lerp(from.m_jumpLag, to.m_jumpLag, t);
            settings.m_jumpAmount = Mathf.Lerp(from.m_jumpAmount, to.m_jumpAmount, t);
            settings.m_lookaheadLevellingMultiplier = Mathf.Lerp(from.m_lookaheadLevellingMultiplier,
				to.m_lookaheadLevellingMultiplier, t);
            
            settings.m_farClipPlane = to.m_farClipPlane;
        }
        else
        {
            Debug.LogError("null AdvancedCameraSettings!");
        }

        return settings;
    }
}
