/*
 * Sideview input type with no members of its own, created by the camera controller.
 */
using UnityEngine;

[System.Serializable]
public class SideviewCameraPawnInput
:SideviewPawnInput
{
    public SideviewCameraPawnInput()
    {}
}
