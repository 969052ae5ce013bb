/*
 * Drives the texture offset on this renderer's material from the distance between this object and
 * nearby pawns or a chosen transform. While turned on, each LateUpdate finds the nearest distance
 * and can smooth it with a delayed catch-up. It maps that distance through m_distanceAffector to a
 * modifier. It then either sets the offset directly from that modifier or uses it to pick a scroll
 * speed. TurnOn and TurnOff pause and resume all of this, and the offset keeps its last value
 * while off.
 */
using UnityEngine;
 
[AddComponentMenu("Scripts/Graphics/DistanceTextureScrollFade")]
/// <summary>
/// This is a very efficient distance Texture Scroll
/// By assigning an actor, the distance will be calculated automatically.
/// </summary>
public class DistanceTextureScrollFade : JALTAVELMonoBehaviour
{
	public enum TargetType
	{
		Hero,
		Target,
		Enemy,
		Both
	}
	public enum FadeType
	{
		UVOffset,
		UVScroll
	}
	[System.Serializable]
	public class UVVector2
	{
		public float u;
		public float v;
		
		public UVVector2()
		{
			u = 0;
			v = 0;
		}
		
		public UVVector2( float a_u, float a_v )
		{
			u = a_u;
			v = a_v;
		}
		
		public UVVector2( Vector2 a_vector )
		{
			u = a_vector.x;
			v = a_vector.y;
		}
		
		public static UVVector2 operator +( UVVector2 a, UVVector2 b )
		{
			return new UVVector2(a.u + b.u, a.v + b.v);
		}
		public static UVVector2 operator -( UVVector2 a, UVVector2 b )
		{
			return new UVVector2(a.u - b.u, a.v - b.v);
		}
		public static UVVector2 operator *( UVVector2 a, float b )
		{
			return new UVVector2(a.u * b, a.v * b);	
		}
		public static UVVector2 operator *( UVVector2 a, int b )
		{
			return new UVVector2(a.u * (float)b, a.v * (float)b);
		}
		public static UVVector2 operator *( float a, UVVector2 b )
		{
			return new UVVector2(a * b.u, a * b.v);	
		}
		public static UVVector2 operator *( int a, UVVector2 b )
		{
			return new UVVector2((float)a * b.u, (float)a *  b.v);
		}
		public static UVVector2 operator /( UVVector2 a, float b )
		{
			return new UVVector2(a.u / b, a.v / b);	
		}
		public static UVVector2 operator /( UVVector2 a, int b )
		{
			return new UVVector2(a.u / (float)b, a.v / (float)b);
		}
		
	}
		
	public FadeType m_type;
	public TargetType m_affect;
	public Transform m_target;
	public float m_maxDistance = 5.0f;
	public float m_minDistance = 1.0f;
	/// <summary>
	/// The default curve is linear from (0,0) to (1,1).
	/// </summary>
	public AnimationCurve m_distanceAffector = new AnimationCurve( new Keyframe[2]{ new Keyframe( 0, 0 ), new Keyframe( 1, 1 ) } );
	public bool m_invertAffector = true;
	public UVVector2 m_UVmax = new UVVector2(1.0f, 1.0f);
	public UVVector2 m_UVmin = new UVVector2();
	public UVVector2 m_scrollSpeedUVMax = new UVVector2(1.0f, 1.0f);
	public UVVector2 m_scrollSpeedUVMin = new UVVector2();
	/// <summary>
	/// Useful if the uniform parameter that should be changed deviates from the default
	/// </summary>
	public string[] m_texturesToScale = new string[]{"_MainTex"};
	public string[] m_parameters = new string[]{ "_Mask" };
	
	public bool m_scrollU = true;
	public bool m_scrollV = false;
	public bool m_randomizeUStart = false;
	public bool m_randomizeVStart = false;
	public bool m_fadeDelayEnabled = false;
	public float m_fadeDelay = 1;
	public float m_fadeSpeedMax = 1;
	
	
	
	protected float m_modifier;
	protected float m_dist;
	protected float m_previousDist;
	protected float m_acceptedDist;
	protected float m_lastTimeCollectedPawns;
	protected GameObject[] m_collectedPawns;
	protected float m_fadeTime = 0;
	
	protected UVVector2 m_startUV = new UVVector2();
	protected UVVector2 m_currentScrollSpeed = new UVVector2();
	protected UVVector2 m_currentUV = new UVVector2();
	
	private bool m_IsOn = true;

	
	protected void Start()
	{
		// Raising m_maxDistance to m_minDistance keeps the distance range from being inverted.
		if(m_maxDistance < m_minDistance)
		{
			m_maxDistance = m_minDistance;
		}
		
		// The random start draws one value each for u and v, and it is applied only when m_scrollU
		// is set.
		if( m_randomizeUStart) m_startUV = new UVVector2( Random.value, Random.value );
		m_currentUV += m_scrollU ? m_startUV : new UVVector2();
	}
	
	public void TurnOn()
	{
		m_IsOn = true;
	}
	
	public void TurnOff()
	{
		m_IsOn = false;
	}
	
	protected void LateUpdate()
	{
		if( m_IsOn )
		{
			m_previousDist = m_dist;
			
			if(m_affect == TargetType.Hero || m_affect == TargetType.Enemy || m_affect == TargetType.Both) 
			{
				CollectPawns();
				
				m_dist = m_maxDistance;
				// The nearest pawn wins. The search starts from m_maxDistance, so with no closer
				// pawn the curve is read at its far end.
				foreach(GameObject g in m_collectedPawns) 
				{
					float d = Vector3.Distance(g.transform.position, transform.position);
					if(d < m_dist) {
						m_dist = d;
					}
				}
				
			} 
			else if(m_affect == TargetType.Target) 
			{
				m_dist = Vector3.Distance(m_target.position, transform.position);
			}
			
			if( m_fadeDelayEnabled)
			{
				// This works like the fade smoothing. A drop of more than 0.2 units per second
				// restarts the delay, and Clamp returns the smaller of m_dist and the old value
				// plus m_fadeSpeedMax per second. So the accepted distance can fall at once, but
				// rises at the capped rate only after m_fadeDelay seconds without an approach.
				if( m_dist < m_previousDist - (0.2f * Time.deltaTime) )
				{
					m_acceptedDist = Mathf.Clamp( m_dist, m_dist, m_acceptedDist + m_fadeSpeedMax * Time.deltaTime );
					m_fadeTime = m_fadeDelay;
				}
				else
				{
					if( m_fadeTime > 0 )
					{
						m_fadeTime -= Time.deltaTime;
					}
					else
					{
						m_acceptedDist = Mathf.Clamp( m_dist, m_dist, m_acceptedDist + m_fadeSpeedMax * Time.deltaTime );
					}
				}
			}
			else
			{
				m_acceptedDist = m_dist;
			}
			
			m_modifier = GetModifier( m_acceptedDist );
			UpdateScroll();
		}
	}
	protected void UpdateScroll()
	{
		if( m_type == FadeType.UVScroll )
		{
			m_currentScrollSpeed = GetScrollSpeed( m_modifier );
			// Each component scrolls only when its own flag (m_scrollU, m_scrollV) is set.
			m_currentUV.u += m_scrollU ? Time.deltaTime * m_currentScrollSpeed.u : 0;
			m_currentUV.v += m_scrollV ? Time.deltaTime * m_currentScrollSpeed.v : 0;
			
			// Wraps the offset back into 0..1 by one step per frame: 1.03 becomes 0.03 and -0.02
			// becomes 0.98.
			if( m_currentUV.u > 1 )
			{
				m_currentUV.u--;
			}
			if( m_currentUV.v > 1 )
			{
				m_currentUV.v--;	
			}
			if( m_currentUV.u < 0 )
			{
				m_currentUV.u = 1.0f + m_currentUV.u;
			}
			if( m_currentUV.v < 0 )
			{
				m_currentUV.v = 1.0f + m_currentUV.v;	
			}
		}
		else
		{
			// UVOffset mode sets the offset straight from the modifier each frame, zeroing any
			// axis whose flag is off.
			m_currentUV.u = m_scrollU ? GetClampedUV( m_modifier ).u : 0;
			m_currentUV.v = m_scrollV ? GetClampedUV( m_modifier ).v : 0;	
		}
		
		for( int i=0;i<m_parameters.Length;++i )
		{
			// Writes the same offset to each property named in m_parameters on this renderer's
			// material instance.
			renderer.material.SetTextureOffset( m_parameters[i], new Vector2(m_currentUV.u, m_currentUV.v) );
		}
	}
	
	private void CollectPawns()
	{
		// Keeps the previous list while it exists and less than one second has passed since
		// m_lastTimeCollectedPawns. Otherwise it searches 2 units beyond m_maxDistance, with the
		// hero and enemy flags taken from m_affect.
		if( Time.time - m_lastTimeCollectedPawns < 1 && m_collectedPawns != null )
		{
			return;
		}
		
		m_collectedPawns = FindPawnsInRadius( transform.position,  m_maxDistance + 2,
											m_affect == TargetType.Hero || m_affect == TargetType.Both, 
											m_affect == TargetType.Enemy || m_affect == TargetType.Both, false );
	}
	
	public float GetModifier( float a_distance )
	{
		if( m_invertAffector )
		{
			// The distance is normalised to 0..1 over the min..max range and passed through the
			// curve. With the default linear curve and inversion, min 1, max 5 and a distance of 2
			// give 0.25 and then a modifier of 0.75, so a nearer pawn gives a larger modifier.
			return 1f - m_distanceAffector.Evaluate( ( a_distance - m_minDistance ) / (m_maxDistance - m_minDistance ) );
		}
		else
		{
			return m_distanceAffector.Evaluate( ( a_distance - m_minDistance ) / (m_maxDistance - m_minDistance ) );
		}
	}
	
	public UVVector2 GetClampedUV( float a_modifier )
	{
		// Linear interpolation from m_UVmin towards m_UVmax; the result stays inside that range
		// only while the modifier is within 0..1.
		UVVector2 u =  m_UVmin + a_modifier * ( m_UVmax - m_UVmin );
		return u;
	}
	
	public UVVector2 GetScrollSpeed( float a_modifier )
	{
		// The scroll speed is interpolated between its min and max in the same way.
		return m_scrollSpeedUVMin + a_modifier * ( m_scrollSpeedUVMax - m_scrollSpeedUVMin );
	}
}
