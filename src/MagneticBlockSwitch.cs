/*
 * Pushes an inspector on/off flag to a set of magnetic blocks whenever the flag changes.
 */
using UnityEngine;

[AddComponentMenu ( "Scripts/GameObjects/MagneticBlockSwitch" ) ]
public class MagneticBlockSwitch : JALTAVELMonoBehaviour
{
	public bool m_turnedOn = false;
	public MagneticBlock[] m_blocks;
	
	private bool m_lastTurnedOn = false;
	
	void Start()
	{
		// Starting with the opposite value makes the first Update apply the current flag.
		m_lastTurnedOn = !m_turnedOn;
	}
	

	void Update()
	{
		if(m_turnedOn != m_lastTurnedOn)
		{
			m_lastTurnedOn = m_turnedOn;
			
			for(int i=0; i < m_blocks.Length; ++i)
			{
				MagneticBlock block = m_blocks[i];
				if(block != null)
				{			
					// Only roots are turned on here and the others follow through influence, while
					// turning off applies to every block.
					if(m_turnedOn)
					{
						if(block.m_isRootBlock)
						{
							block.TurnOn();
						}
					}
					else
					{
						block.TurnOff();
					}		
				}
			}
			
		}
	}
	
}
