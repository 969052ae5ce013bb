using UnityEngine;

public class MaterialFind : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// FindObjectsOfTypeAll also returns assets that are loaded but not in the scene, so
		// materials that are not in use are logged too.
		Material [] objects = (Resources.FindObjectsOfTypeAll(typeof(Material)) as Material[]);
		
		foreach (Material mat in objects)
		{
			// The name is matched as a substring, so any shader whose name contains this text is
			// reported.
			if (mat.shader.name.Contains("Self-Illumin/DiffuseAlpha"))
			{
				Debug.Log("MATERIAL " + mat.name + ": " + mat.shader.name);
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
