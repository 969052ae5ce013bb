/*
 * Asset holding title and description text for info lasers, with each entry keyed by an ID string.
 */
using UnityEngine;

[System.Serializable]
public class InfoLaserTextData
{
	public string m_infoLaserID;
	public string m_title;
	public string m_description;
}

public class InfoLaserTexts : ScriptableObject
{
	public InfoLaserTextData[] m_infoLaserTexts;
}
