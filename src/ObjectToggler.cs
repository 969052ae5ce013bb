/*
 * Shows one of two transforms and hides the other, based on m_isActive. The state is applied again
 * on Start and OnEnable, and after each TurnOn, TurnOff or Toggle.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/EnableObjectByGravity")]
public class ObjectToggler : JALTAVELMonoBehaviour
{
	public Transform m_stateOnObject;
	public Transform m_stateOffObject;
	public bool m_keepRotation = true;
	public bool m_isActive = true;
	
	// Use this for initialization
	protected void Start()
	{
		EnableObjects();
	}
	
	protected void EnableObjects()
	{
		if(m_stateOnObject != null)
		{
			m_stateOnObject.gameObject.SetActiveRecursively(m_isActive);
			
			// The on object takes the off object's rotation first, so with m_keepRotation both end
			// up with the off object's rotation.
			if(m_keepRotation && m_stateOffObject != null)
			{
				m_stateOnObject.transform.rotation = m_stateOffObject.transform.rotation;
			}
		}
		
		if(m_stateOffObject != null)
		{
			m_stateOffObject.gameObject.SetActiveRecursively(!m_isActive);
			
			if(m_keepRotation && m_stateOnObject != null)
			{
				m_stateOffObject.transform.rotation = m_stateOnObject.transform.rotation;
			}
		}
	}
	
	protected virtual void OnEnable()
	{
		EnableObjects();
	}
	
	public void TurnOn()
	{
		m_isActive = true;
		EnableObjects();
	}
	
	public void TurnOff()
	{
		m_isActive = false;
		EnableObjects();
	}
	
	public void Toggle()
	{
		m_isActive = !m_isActive;
		EnableObjects();
	}
}
