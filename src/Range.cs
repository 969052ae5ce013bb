/*
 * Serializable float interval; GetRandom returns a value between min and max using
 * UnityEngine.Random.Range, and min greater than max is not rejected.
 */
using System;
using UnityEngine;



[Serializable]
public class Range {

	public Range( float min, float max ) {
		m_min = min;
		m_max = max;
	}



	public float min { get { return m_min; } }
	public float max { get { return m_max; } }



	public float GetRandom() {
		return UnityEngine.Random.Range( m_min, m_max );
	}



	public float m_min;
	public float m_max;
};
