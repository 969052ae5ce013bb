using UnityEngine;

/*
 * 
 * COMPONENT: ForceField
 * 
 * Two states (On, Off) that change between particle fields and trigger. 
 * 
 * EVENTS:
 * TurnOn - activates the force field objects. 
 * TurnOff - deactivates the force field objects. 
 * 
 */
[AddComponentMenu("Scripts/GameObjects/LevelDesign/ForceField")]
public class ForceField : JALTAVELMonoBehaviour{
	public enum State{
		On,
		Off
	}
	
	public SoundSet m_TurnOnSound;
	
	public SoundSet m_TurnOffSound;
	
	public GameObject[] m_ForceFieldObjects;
	
	public State m_StartingState;
	
	/// <summary>
	/// Defaults to On, so a field starting On needs no setup in Start.
	/// </summary>
	protected State m_State;

	/// <summary>
	/// Only the Off start acts; objects are taken as already active for an On start.
	/// </summary>
	public void Start(){
		if(m_StartingState == State.Off)
		{
			SetState(State.Off);
			
			foreach(GameObject ff in m_ForceFieldObjects)
			{
				ff.active = false;
			}
		}
	}

	protected void SetState(State newState){
		if( m_State == newState )
			return;
		
		m_State = newState;	
	}
	
	/// <summary>
	/// Calls that do not change the state do nothing, so the sound plays only on a real switch.
	/// </summary>
	public void TurnOn(){
		if(m_State == State.Off)
		{
			m_TurnOnSound.Play(gameObject);
			
			SetState(State.On);
			
			foreach(GameObject ff in m_ForceFieldObjects)
			{
				ff.active = true;
			}
		}
	}
	
	public void TurnOff(){
		if(m_State == State.On)
		{
			m_TurnOffSound.Play(gameObject);
			
			SetState(State.Off);
			
			foreach(GameObject ff in m_ForceFieldObjects)
			{
				ff.active = false;
			}
		}	
	}
}
