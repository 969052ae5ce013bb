/*
 * Makes a force-field bridge flicker by switching six targets in turn. The even-indexed targets
 * and the odd-indexed targets take opposite states, then swap after delay seconds, with a sound
 * played at each swap. Start calls Activate, so the cycle begins as soon as the object starts.
 */
using System.Collections;
using UnityEngine;

public class Chapter1_Level3_ForceFieldBridgeScript : JALTAVELMonoBehaviour {
    
   	public GameObject[] m_Targets;
    public SoundSet m_Sounds;
    
	public float delay = 1.0f;
	private bool isActive = true;
	
	// Use this for initialization
	public void Activate()
    {
        // The delay is read once here. Changing it later does not affect a cycle that is already
        // running.
        StartCoroutine(doIt(delay));
	}

    public IEnumerator doIt(float timeToWait)
    {
		while(isActive){
            
            m_Sounds.Play(gameObject);
			// Indices 0 to 5 are accessed directly, so m_Targets needs at least six elements.
			m_Targets[0].SetActiveRecursively(false);
			m_Targets[1].SetActiveRecursively(true);
			m_Targets[2].SetActiveRecursively(false);
			m_Targets[3].SetActiveRecursively(true);
			m_Targets[4].SetActiveRecursively(false);
			m_Targets[5].SetActiveRecursively(true);
			yield return new WaitForSeconds(timeToWait);

            m_Sounds.Play(gameObject);
			m_Targets[0].SetActiveRecursively(true);
			m_Targets[1].SetActiveRecursively(false);
			m_Targets[2].SetActiveRecursively(true);
			m_Targets[3].SetActiveRecursively(false);
			m_Targets[4].SetActiveRecursively(true);
			m_Targets[5].SetActiveRecursively(false);
			yield return new WaitForSeconds(timeToWait);
		}
	}

    void Start()
    {
		Activate();
	}

    void Update()
    {	
	}
}
