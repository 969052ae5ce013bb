using UnityEngine;

public class Cube : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The rotation is around the world origin, not the cube's own centre, at 20 degrees per
		// second about a tilted axis.
		transform.RotateAround(Vector3.zero, new Vector3(0.3f, 0.5f, 0.7f), 20 * Time.deltaTime);
	}
}
