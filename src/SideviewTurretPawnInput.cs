/*
 * Concrete side-view input for turrets, adding nothing to the shared stick and button mapping.
 */
using UnityEngine;

[System.Serializable]
public class SideviewTurretPawnInput : SideviewPawnInput 
{
}
