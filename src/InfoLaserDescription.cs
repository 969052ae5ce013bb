using UnityEngine;

/**
 * This component contains localised text that describes what the entity that this component is attached to does.
 */
[AddComponentMenu("Scripts/Properties/InfoLaserDescription")]
public class InfoLaserDescription : JALTAVELMonoBehaviour
{
    public string m_infoLaserID;
    protected InfoLaserText m_text;

    public string title
    {
		get {
			return m_text.m_title;
		}
    }

    public string description
    {
		get {
			return m_text.m_description;
		}
    }

	// Sets the infolaser id
	public void SetInfoLaserID(string infoLaserID) {
		m_infoLaserID = infoLaserID;
		// Calls Start again so the text is rebuilt for the new ID right away.
		Start();
	}

	/// <summary>
	/// Hack so it is enabled the first time
	/// </summary>
    protected override void Awake()
    {
		// Forces the component enabled before the base Awake runs.
		if (!enabled) {
			enabled = true;
		}
		base.Awake();
	}


	protected void Start() {
		UpdateText();
	}

	public void UpdateText()
	{
        // Throws if the ID is null; an empty ID gives placeholder text.
        if (m_infoLaserID.Length > 0)
        {
            string title;
            locale.GetText(m_infoLaserID, 0, out title);

            string description;
            // The description is looked up under the ID with "_DESC" appended.
            locale.GetText(m_infoLaserID + "_DESC", 0, out description);
            m_text = new InfoLaserText(title, description);
        }
        else
        {
            m_text = new InfoLaserText("NOT SPECIFIED", "Not specified");
        }
	}
}
