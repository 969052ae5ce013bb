/*
 * Scrolls texture offsets on this object's renderer by adding speed times frame time each frame
 * and setting the offset of every named texture.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Graphics/TextureScroll")]
public class TextureScrollTimeDelta : MonoBehaviour
{
	public string[] m_parameters = {"_MainTex", "_BumpMap"};
	public float m_scrollSpeedU = 0.5f;
	public float m_scrollSpeedV = 0.5f;
	
	public bool m_scrollU = true;
	public bool m_scrollV = false;
	public bool m_randomizeUStart = false;
	public bool m_randomizeVStart = false;
	
	protected float m_startU;
	protected float m_startV;
	
	protected void Start()
	{
		if(m_randomizeUStart)
			m_startU = Random.value;
		if(m_randomizeVStart)
			m_startV = Random.value;
	}

	protected void Update()
	{
		m_startU += m_scrollU ? Time.deltaTime * m_scrollSpeedU : 0.0f;
		m_startV += m_scrollV ? Time.deltaTime * m_scrollSpeedV : 0.0f;
		
		// Keeps the offset within about [-1, 1] rather than [0, 1), subtracting or adding one when
		// it passes either bound.
		if(m_startU > 1.0f)
			m_startU--;
		if(m_startU < -1.0f)
			m_startU++;
		if(m_startV > 1.0f)
			m_startV--;
		if(m_startV < -1.0f)
			m_startV++;
		
		for(int i = 0; i < m_parameters.Length; ++i)
			GetComponent<Renderer>().material.SetTextureOffset(m_parameters[i], new Vector2(m_startU, m_startV));
	}
}
