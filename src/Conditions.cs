/*
 * Keeps a set of string flags in a list. The string indexer reads and toggles them, Clone copies
 * them and Serialize saves or loads them.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Conditions : IRCLSerializable
{
	protected List<string> m_conditions = new List<string>(64);
	
	public List<string> conditions
	{
		get { return m_conditions; }
	}

	public bool this[string condition]
	{
		get { return m_conditions.Contains(condition); }
		set
		{
			// Setting true adds a name only if it is absent, and setting false removes it, so the
			// indexer never stores a duplicate; each check scans the whole list.
			if (value && !m_conditions.Contains(condition))
			{
				m_conditions.Add(condition);
			}
			else if (!value && m_conditions.Contains(condition))
			{
				m_conditions.Remove(condition);
			}
		}
	}
	
	public Conditions Clone()
	{
		Conditions conditions = new Conditions();
		foreach(string condition in m_conditions)
		{
			conditions.m_conditions.Add(condition);
		}
		return conditions;
	}
	
	public void Clear()
	{
		m_conditions.Clear();
	}
	
	/// <summary>
	/// Writes the count, then each string under the key c. Reading clears the list first, then
	/// reads that many strings back in the same order, so {a, b} goes out as 2, a, b.
	/// </summary>
	public override void Serialize(JALTAVELSerializer serializer)
	{
		if (serializer.write)
		{
			serializer.Write("m_conditions.Count", m_conditions.Count);
			foreach (string condition in m_conditions)
			{
				serializer.Write("c", condition);
			}			
		}
		else
		{
			Clear();
			int conditionsCount = serializer.Read<int>("m_conditions.Count");
			for (int a = 0; a < conditionsCount; a++)
			{
				m_conditions.Add(serializer.Read("c"));
			}
		}
	}
}
