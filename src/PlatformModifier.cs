/*
 * Carries only the public flag m_staticPlatformJump and defines no behavior.
 */
using UnityEngine;

public class PlatformModifier : JALTAVELMonoBehaviour
{
	public bool m_staticPlatformJump;
}
