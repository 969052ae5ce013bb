/*
 * Keeps a destroyed object gone across reloads. When m_persistentDestroy is set, its destruction
 * is recorded in gameManager.levelConditions under m_objectID plus "_Destroyed", and Start removes
 * the object if that flag is already true. Destruction is noticed through OnJALTAVELDestroy, or,
 * for pawns, through the game mode's shared pawn-died callback. With m_manualActivation,
 * LateUpdate keeps the object inactive until SetActiveCustom(true) is called.
 */
using UnityEngine;

// @cond INTERNAL

[AddComponentMenu("Scripts/Properties/ConditionalObject")]
public class ConditionalObject  : JALTAVELMonoBehaviour 
{
	public void OnPawnDied(GameObject pawnObject)
	{
		// The pawn-died callback is shared by all subscribers, so only the death of this object's
		// own pawn counts.
		if(pawnObject == gameObject)
		{
			Destroyed();
		}
	}	
	
	protected override void OnJALTAVELDestroy(bool doEffects)
	{
		base.OnJALTAVELDestroy (doEffects);
		Destroyed();
	}
	
	protected void Destroyed()
	{
		if(m_persistentDestroy)
		{
			gameManager.levelConditions[m_objectID + "_Destroyed"] = true;
		}
	}	
	
	void Start()
	{
		// Destroys the object straight away so a recorded destruction is not undone when the scene
		// loads again.
		if(m_persistentDestroy && gameManager != null && gameManager.levelConditions[m_objectID + "_Destroyed"])
		{
			Destroy(gameObject);
		}
	}
	
	void OnEnable()
	{
		// Only pawns get the died callback, since pawn death may not go through OnJALTAVELDestroy.
		if(m_persistentDestroy && GetComponent<Pawn>() != null && gameMode != null)
		{
			// The subscription is removed again in OnDisable under the same condition, so a
			// disabled pawn never gets a callback.
			gameMode.m_pawnDiedCallbacks += OnPawnDied;
		}
	}
	
	void OnDisable()
	{
		if(m_persistentDestroy && GetComponent<Pawn>() != null && gameMode != null)
		{
			gameMode.m_pawnDiedCallbacks -= OnPawnDied;
		}		
	}
	
	void LateUpdate()
	{
		// m_active starts false, so a manually activated object switches itself off at its first
		// LateUpdate.
		if(m_manualActivation && m_active == false)
		{
			SetActiveCustom(false);
		}
	}

	protected static System.Random m_random = new System.Random();
	protected static string GenerateID()
	{
		// Yields "Cond" followed by 0 to 999999, e.g. "Cond482913". Two objects can draw the same
		// number and then share a destroyed flag.
		return "Cond" + m_random.Next(1000000);
	}
	
	public string m_objectID = GenerateID();
	public bool m_persistentDestroy = false;
	public bool m_manualActivation = false;
	
	public void SetActiveCustom(bool active)
	{
		m_active = active;
		this.gameObject.SetActiveRecursively(m_active);		
	}
	
	protected bool m_active = false;
}

// @endcond
