/*
 * Spreads an on state from turned-on root blocks through chains of magnetic blocks that are in
 * range of each other. Each block reports other blocks entering or leaving its range. The
 * receiving block then turns itself on or off, depending on whether its recorded affectors still
 * lead back to an active root.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu ( "Scripts/GameObjects/MagneticBlock" ) ]
public class MagneticBlock : GravityCoil
{
	public bool m_isRootBlock = false;
	/// <summary>
	/// Beam size saved when the block turns on, so turning off can restore it.
	/// </summary>
	private GravityBeamAffector.Size m_oldSize;
	List<MagneticBlock> m_affectors = new List<MagneticBlock>(5);
	
	protected override void Start()
	{
		base.Start();
		// Non-root blocks start off and only turn on later through SetInfluence.
		if(!m_isRootBlock)
			TurnOff();
	}
	
	protected override void OnEnable()
	{
	}
	protected override bool IgnoreInstance(Collider c)
	{
		MagneticBlock magneticBlock = c.GetComponent<MagneticBlock>();
		if(magneticBlock == null)
		{
			return true;
		}
		return false;
	}	
	
	protected override void AffectInstance(Collider c, bool start)
	{
		MagneticBlock magneticBlock = c.GetComponent<MagneticBlock>();
		
		if(magneticBlock != null)
		{
			magneticBlock.SetInfluence(this, start);
		}
	}
	
	private void SetInfluence(MagneticBlock affector, bool start)
	{
		// Roots never record affectors, so their affector list stays empty and traversal stops at
		// them.
		if(m_isRootBlock)
			return;
		
			if(start)
			{
				m_affectors.Add(affector);
			}
			else
			{
				m_affectors.Remove(affector);
			}
			// Rebuilt on every call. For example, with root R turned on, A affected by R and B
			// affected by A, B visits B, then A, then R, and gets true.
			List<MagneticBlock> traversed = new List<MagneticBlock>(25);
			bool newState = HasActiveRootBlockAffector(traversed);
			
			if(!turnedOn && newState)
			{
				TurnOn();
				GravityBeamAffector a = GetComponent<GravityBeamAffector>();
				if(a != null)
				{
					m_oldSize = a.m_size;
					a.m_size = GravityBeamAffector.Size.Large;
				}
				Rigidbody body = GetComponent<Rigidbody>();
				if(body != null)
				{
					body.useGravity = false;
				}
				CustomGravity cus = GetComponent<CustomGravity>();
				if(cus != null)
					cus.enabled = false;
			}
			else if(turnedOn && !newState)
			{
				TurnOff();
				GravityBeamAffector a = GetComponent<GravityBeamAffector>();
				if(a != null)
				{
					a.m_size = m_oldSize;
				}
				Rigidbody body = GetComponent<Rigidbody>();
				if(body != null)
				{
					body.useGravity = true;
				}
				CustomGravity cus = GetComponent<CustomGravity>();
				if(cus != null)
					cus.enabled = true;
			}
		
		
	}
	
	protected bool HasActiveRootBlockAffector(List<MagneticBlock> traversedAffectors)
	{
		
		if(m_isRootBlock)
		{						
			if(turnedOn)
			{
				return true;
			}
			
		}
		
		// Marking a block before recursing stops cycles, such as A and B affecting each other,
		// from looping forever.
		traversedAffectors.Add(this);
		
		for(int i=0; i < m_affectors.Count; ++i)
		{
			MagneticBlock affector = m_affectors[i];
			if( !traversedAffectors.Contains(affector) &&
				affector.HasActiveRootBlockAffector(traversedAffectors))
			{
				return true;
			}
			
		}
		
		return false;
	}
	
}
