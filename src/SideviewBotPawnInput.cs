/*
 * Sideview input type with no members of its own.
 */
using UnityEngine;

[System.Serializable]
public class SideviewBotPawnInput
:SideviewPawnInput
{
    public SideviewBotPawnInput()
    {}
}
