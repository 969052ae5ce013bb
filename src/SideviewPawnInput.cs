/*
 * Maps the side-view controls onto the generic PawnInput storage: both sticks live in m_input as
 * 2D vectors, and named actions such as jump, melee and use read and write numbered buttons. Move
 * and aim directions are the sticks placed in the XY plane with z zero, and setting them drops any
 * z. Setting stick2 also updates aimGun, so aim state follows the last value written.
 */
using UnityEngine;

[System.Serializable]
public abstract class SideviewPawnInput : PawnInput 
{
	protected bool m_aimGun;
	
	protected bool m_capslock;
	protected bool m_dpadLeft;
	protected bool m_dpadRight;
	protected bool m_dpadUp;
	protected bool m_dpadDown;

	public override Vector2 stick1
	{
		get { return m_input.m_stick1; }
		set { m_input.m_stick1 = value; }
	}
	
	public override Vector2 stick2
	{
		get { return m_input.m_stick2; }
		set 
		{ 
			m_input.m_stick2 = value;
			// For example, (0.3, 0.4) has magnitude 0.5 and sets aimGun, while (0.03, 0.04) has
			// 0.05 and clears it.
			m_aimGun = value.magnitude >= 0.1f;
		}
	}

	public override Vector3 moveDirection
	{
		get { return new Vector3(stick1.x, stick1.y, 0.0f); }
		set { stick1 = new Vector2(value.x, value.y); }
	}
	
	public override Vector3 aimDirection
	{
		get { return new Vector3(stick2.x, stick2.y, 0.0f); }
		set { stick2 = new Vector2(value.x, value.y); }
	}

	public override bool aimGun
	{
		get { return m_aimGun; }
	}

	public override bool jump
	{
		get { return button1; }
		set { button1 = value; }
	}

	public override bool toggleWeaponReady
	{
		get { return button9; }
		set { button9 = value; }
	}
	
	public override bool melee
	{
		get { return button3; }
		set { button3 = value; } 
	}

	public override bool toggleFlashLight
	{
		get { return button7; }
		set { button7 = value; }
	}

	public override bool use
	{
		get { return button4; }
		set { button4 = value; }
	}

	public override bool meleeKick
	{
		get { return button6; }
		set { button6 = value; }
	}
	
	public override bool cycleWeaponMode
	{
		get { return button10; }
		set { button10 = value; }
	}
}
