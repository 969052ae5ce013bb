using System;
using UnityEngine;

// Use this for flexible name to character binding. A name is bound to a character object
// assigned in the editor, along with an optional head tracking target.
[Serializable]
public class CutsceneCharacter
{
	public string m_name;
	public GameObject m_object;
	public Transform m_headTrackingTarget;

	/// <summary>
	/// Unity does not serialize protected fields, so this flag is never saved with the asset and
	/// starts false.
	/// </summary>
	protected bool m_isAutoHeadTracking;
	public bool isAutoHeadTracking
	{
		get {
			return this.m_isAutoHeadTracking;
		}
		set {
			m_isAutoHeadTracking = value;
		}
	}
}
