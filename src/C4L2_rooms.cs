/*
 * Holds twelve LogicParent references in a serializable class, so Unity shows and stores them as
 * one nested group of fields on whichever component declares it.
 */
using UnityEngine;

[System.Serializable]
public class C4L2_rooms
{
	public LogicParent roomIntro;
	public LogicParent roomIntroRocks;
	
	public LogicParent room00beginning;
	public LogicParent room01first;
	
	public LogicParent room02entrance;
	public LogicParent room02_shaft1;
	public LogicParent room02_shaft1_below;
	public LogicParent room02_shaft1_below_enemies;
	
	public LogicParent room05_huge;
	public LogicParent room05_enemies;
	
	public LogicParent room06_crystal;
	public LogicParent room07_applied;
}
