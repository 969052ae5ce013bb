using UnityEngine;

/// <summary>
/// Sets itself as a pawn's active thin surface while the pawn stays inside, if none is set. On
/// exit, it clears the surface only when it is the one set.
/// </summary>
public class ThinSurface : JALTAVELMonoBehaviour {
	protected void OnTriggerStay(Collider info)
	{
		Pawn p = info.gameObject.GetComponent<Pawn>();

		if(!p)
		{
			return;
		}
	
		if(p.activeThinSurface == null)
		{
			p.activeThinSurface = this;
		}
	}

	protected void OnTriggerExit(Collider info)
	{
		Pawn p = info.gameObject.GetComponent<Pawn>();
		
		if(!p)
		{
			return;
		}

		if(p.activeThinSurface == this)
		{
			p.activeThinSurface = null;
		}
	}
}
