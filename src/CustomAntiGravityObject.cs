using UnityEngine;

// @cond INTERNAL

[AddComponentMenu("Scripts/Properties/CustomAntiGravityObject")]
public class CustomAntiGravityObject : JALTAVELMonoBehaviour 
{
	/// <summary>
	/// Read in Awake only, so changes after Awake do not resize the slot array.
	/// </summary>
	public int m_maxInstigatorCount = 2;
	protected CustomAntiGravity[] m_instigators;
	
	public float gravityMultiplier { 
		get {
			return GameManager.GetInstance().IsNormalGravity() ? m_normalGravityMultiplier : m_lowGravityMultiplier;
		}
	}
	
	protected override void Awake()
	{
		m_instigators = new CustomAntiGravity[m_maxInstigatorCount];		
	}	
	
	/// <summary>
	/// Slots are never released, so once full no new CustomAntiGravity can affect this object.
	/// </summary>
	public bool CanAffect(CustomAntiGravity instigator)
	{
		if(instigator == null)
		{
			return false;
		}
		
		//if we are already in the memory array then it's okay
		//otherwise add to the first free array slot
		for(int index = 0; index < m_instigators.Length; index++)
		{
			// Checked before free slots so an instigator already registered never takes a second
			// slot.
			if(m_instigators[index] == instigator)
			{
				return true;			
			}
		}

		//finds any free objects
		for(int index = 0; index < m_instigators.Length; index++)
		{
			if(m_instigators[index] == null)
			{
				m_instigators[index] = instigator;
				return true;			
			}
		}
		
		return false;
	}
	
	public float m_normalGravityMultiplier = 1;
	public float m_lowGravityMultiplier = 1; 
	public float m_drag = 12.5f;
}

// @endcond
