/*
 * Destroys or hands back its object after a set or random lifetime, on collision or trigger
 * contact, or when it moves off screen. It can also fade material alpha and a named float property
 * over the final seconds of that lifetime. Start caches the fadeable material properties and then
 * calls Restart. Restart schedules the delayed DestroyGameObject call and the fade start time, and
 * LateUpdate advances the fade. Each kill path goes through DestroyGameObject, which passes the
 * work to gameManager. ReallyDestroyGameObject then either gives the object to an active collector
 * or destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Properties/Killer")]
public class Killer : JALTAVELMonoBehaviour
{
	public float m_timeToLive;
	public bool m_useMinMax;
	public float m_timeToLiveMin;
	public float m_timeToLiveMax;
	/// <summary>
	/// A value of zero or below turns fading off. A positive value is the length in seconds of a
	/// fade that ends at the timed destruction.
	/// </summary>
	public float m_materialFadeTime = -1.0f;
	public string[] m_materialColorParameterNames = { "_Color", "_TintColor" };
	public bool m_destroyOnCollision;
	public bool m_destroyOnCollisionExit;
	public bool m_destroyOffScreen;
	public bool m_destroyOnlyWhenLeavingScreen;
	public float m_offScreenNudge;
	public GameObject m_objectToKill;
	public bool m_fadeDistortion;
	public string[] m_fadeMaterialShaders;
	protected static string s_distortionParamName = "_BumpAmt";
	
	protected GameObject m_collector;
	/// <summary>
	/// A negative value means no fade is scheduled, and LateUpdate checks for this.
	/// </summary>
	protected float m_fadeStartTime = -1.0f;
	protected bool m_fadeDone;
	
	protected MaterialInfo[] m_colorInfo;
	protected MaterialInfo[] m_scalarInfo;
		
	/// <summary>
	/// When this is set to an active object, ReallyDestroyGameObject deactivates this object and
	/// passes it to the collector instead of destroying it.
	/// </summary>
	public GameObject collector { set { m_collector = value; } }
	
    // Use this for initialization
    void Start()
    {
		m_colorInfo = null;
		m_scalarInfo = null;
		
		// Material data is cached only when fading is on. Otherwise both caches stay null and
		// SetMaterialAlphaFadeTime has nothing to change.
		if(m_materialFadeTime > 0.0f)
			CacheMaterials(GetComponentsInChildren<MeshRenderer>(true));
		
		Restart();
    }
	
	
	public void Restart()
	{
		float timeToLive;
		
		if(m_useMinMax)
			timeToLive = Random.Range(m_timeToLiveMin, m_timeToLiveMax);
		else
			timeToLive = m_timeToLive;
		
		// A negative lifetime schedules nothing, so the object lives until a collision, leaving
		// the screen, or an explicit DestroyGameObject call. For example, a lifetime of 3 with a
		// fade of 1 at Time.time 10 starts the fade at 12 and destroys at 13. A fade longer than
		// the lifetime puts the start in the past, so the fade begins partway through.
		if(timeToLive >= 0.0f)
		{
        	Invoke("DestroyGameObject", timeToLive);

			if(m_materialFadeTime > 0.0f)
			{
				m_fadeStartTime = Time.time + (timeToLive - m_materialFadeTime);
				m_fadeDone = false;
				// A factor of 0 puts back the cached original values, so a fade left over from an
				// earlier lifetime is undone.
				SetMaterialAlphaFadeTime(0.0f);
			}
		}
	}
	
	protected void OnTriggerEnter(Collider collider)
	{
		// Other triggers and colliders that carry ReceiveDamageOnHit do not kill this object.
		if(enabled && !collider.isTrigger && m_destroyOnCollision && collider.GetComponent<ReceiveDamageOnHit>() == null)
		{
			DestroyGameObject();
		}
	}
	
	protected void OnCollisionEnter(Collision collisionInfo)
	{
		if(enabled && m_destroyOnCollision && collisionInfo.collider.GetComponent<ReceiveDamageOnHit>() == null)
		{
			DestroyGameObject();
		}
	}
	
	protected void OnTriggerExit(Collider collider)
	{
		if(enabled && !collider.isTrigger && m_destroyOnCollisionExit)
		{
			DestroyGameObject();
		}
	}
	
	protected void OnCollisionExit(Collision collisionInfo)
	{
		if(enabled && m_destroyOnCollisionExit)
		{
			DestroyGameObject();
		}
	}
	
	protected void LateUpdate()
	{
		// timePassed / m_materialFadeTime is the fraction of the fade that has elapsed. m_fadeDone
		// is set before the last call, and the clamp in SetMaterialAlphaFadeTime makes that call
		// apply full fade.
		if(m_fadeStartTime >= 0.0f && !m_fadeDone && Time.time > m_fadeStartTime)
		{
			float timePassed = Time.time - m_fadeStartTime;
			if(timePassed >= m_materialFadeTime)
				m_fadeDone = true;
			
			SetMaterialAlphaFadeTime(timePassed / m_materialFadeTime);
		}
		
		if(m_destroyOffScreen)
		{
			Vector3 screenPos = Camera.main.WorldToViewportPoint(transform.position);
			
			// The horizontal margin is divided by the camera aspect. For example, a nudge of 0.1
			// at aspect 2 lets x run from -0.05 to 1.05 before the object counts as off screen.
			float x = m_offScreenNudge / Camera.main.aspect;
			
			bool offLeftSide   = (screenPos.x < -x);
			bool offRightSide  = (screenPos.x > 1.0f + x);
			bool offTopSide    = (screenPos.y < -m_offScreenNudge);
			bool offBottomSide = (screenPos.y > 1.0f + m_offScreenNudge);
			
			// When this option is on, an edge counts only if the rigidbody is moving further past
			// it.
			if(m_destroyOnlyWhenLeavingScreen && rigidbody)
			{
				Vector3 vel = rigidbody.velocity;
				
				offLeftSide   = offLeftSide && (vel.x < 0.0f);
				offRightSide  = offRightSide && (vel.x > 0.0f);
				offTopSide    = offTopSide && (vel.y < 0.0f);
				offBottomSide = offBottomSide && (vel.y > 0.0f);
			}
			
			if(offLeftSide || offRightSide || offTopSide || offBottomSide)
			{
				// An object that has a GravityBeamAffector is kept while it is grabbed.
				GravityBeamAffector gravity = GetComponent<GravityBeamAffector>();
				if(!gravity || (gravity != null && !gravity.isGrabbed))
					DestroyGameObject();
			}
		}
	}
	
	protected void SetMaterialAlphaFadeTime(float timePassed)
	{
		// The argument is the elapsed fraction and is turned into a remaining factor from 0 to 1.
		// For example, an original alpha of 0.8 at fraction 0.25 becomes 0.6.
		timePassed = Mathf.Clamp01(1.0f - timePassed);
		if(m_colorInfo != null)
		{
			for(int i = 0; i < m_colorInfo.Length; ++i)
			{
				MaterialInfo info = m_colorInfo[i];
				if (info.m_renderer == null)
				{
					continue;
				}
				
				// Renderer.materials returns this renderer's own material instances, so the shared
				// material assets read in CacheMaterials are not changed.
				Material m = info.m_renderer.materials[info.m_materialIndex];
				float amt = info.m_originalAlpha * timePassed;
				Color color = m.GetColor(info.m_id);
				color.a = amt;
				m.SetColor(info.m_id, color);
			}
		}
		
		if(m_scalarInfo != null)
		{
			for(int i = 0; i < m_scalarInfo.Length; ++i)
			{
				MaterialInfo info = m_scalarInfo[i];
				if (info.m_renderer == null)
				{
					continue;
				}
				
				float amt = info.m_originalAlpha * timePassed;
				info.m_renderer.materials[info.m_materialIndex].SetFloat(info.m_id, amt);
			}
		}
	}
	
	/// <summary>
	/// Builds one entry for each renderer, material slot and matching property. A material that has
	/// both color names gets two entries. The original values come from sharedMaterials.
	/// </summary>
	protected void CacheMaterials(Renderer[] rends)
	{
		int distortionID = Shader.PropertyToID(s_distortionParamName);
		
		List<MaterialInfo> colorInfo = new List<MaterialInfo>();
		List<MaterialInfo> scalarInfo = new List<MaterialInfo>();
		
		foreach(Renderer rend in rends)
		{
			for(int i = 0; i < rend.sharedMaterials.Length; ++i)
			{
				for(int j = 0; j < m_materialColorParameterNames.Length; ++j)
				{
					int id = Shader.PropertyToID(m_materialColorParameterNames[j]);
					
					if(rend.sharedMaterials[i].HasProperty(id))
						colorInfo.Add(new MaterialInfo(rend, i, id, rend.sharedMaterials[i].GetColor(id).a));
				}
				
				if(m_fadeDistortion && rend.sharedMaterials[i].HasProperty(distortionID))
					scalarInfo.Add(new MaterialInfo(rend, i, distortionID, rend.sharedMaterials[i].GetFloat(distortionID)));
			}
		}
		
		m_colorInfo = colorInfo.ToArray();
		m_scalarInfo = scalarInfo.ToArray();
	}
	
	/// <summary>
	/// This does not destroy anything here. It passes this component to gameManager.DestroyDelayed.
	/// </summary>
	public void DestroyGameObject()
	{
		gameManager.DestroyDelayed(this);
	}
	
	/// <summary>
	/// When the collector is active but this object is already inactive, nothing happens. Without
	/// an active collector, m_objectToKill is destroyed, or this gameObject if m_objectToKill is
	/// unset.
	/// </summary>
	public void ReallyDestroyGameObject()
	{
		if(m_collector && m_collector.active)
		{
			if(gameObject.active)
			{
				// Cancels any pending timed kill so that a collected object is not killed again by
				// its old lifetime.
				if(IsInvoking("DestroyGameObject"))
					CancelInvoke("DestroyGameObject");
				
				// don't disable objects with component caches, since they have priority
				// over other objects that require our disabled state
				if(!gameObject.GetComponent<ComponentCache>())
					gameObject.SetActiveRecursively(false);
				
				m_collector.BroadcastMessage("CollectObject", transform, SendMessageOptions.DontRequireReceiver);
				
				if(m_objectToKill != gameObject)
					JALTAVELDestroy(m_objectToKill);
			}
		}
		else
		{
			JALTAVELDestroy(m_objectToKill ? m_objectToKill : gameObject, true);
		}
	}
	
	/// <summary>
	/// m_originalAlpha holds a color's alpha for color entries, and the float property's value for
	/// scalar entries.
	/// </summary>
	protected class MaterialInfo
	{
		public Renderer m_renderer;
		public int m_materialIndex;
		public int m_id;
		public float m_originalAlpha;

		public MaterialInfo(Renderer R, int mat, int id, float alpha)
		{
			m_renderer = R;
			m_materialIndex = mat;
			m_id = id;
			m_originalAlpha = alpha;
		}
	}
}
