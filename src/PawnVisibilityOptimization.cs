/*
 * Init stores the children returned by GatherChildren. SetVisible then turns all of them on or off
 * together, so Init must run before it.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/Killer")]
public class PawnVisibilityOptimization : JALTAVELMonoBehaviour
{
	protected GameObject[] m_gameObjects;
	
	public override void Init()
	{
		m_gameObjects = GatherChildren(transform, true).ToArray();
	}
	
	public void SetVisible(bool visible)
	{
		for(int i = 0; i < m_gameObjects.Length; ++i)
			m_gameObjects[i].active = visible;
	}
}
