/*
 * Component that destroys itself on its first Update, in edit mode too.
 */
using UnityEngine;
using UnityEditor;

[ExecuteInEditMode]
public class PrefabBroker : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
		DestroyImmediate( this );
	}
}
