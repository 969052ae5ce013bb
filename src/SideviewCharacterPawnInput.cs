/*
 * Sideview input that also stores a mouse position and gives crouch real storage, replacing the
 * base version that logs and returns false.
 */
using UnityEngine;

[System.Serializable]
public class SideviewCharacterPawnInput
:SideviewPawnInput
{
    protected Vector2    m_mousePosition = new Vector2();
    protected bool       m_crouch;
    
    public SideviewCharacterPawnInput()
    {}
    
    public Vector2 mousePosition
    {
        get{ return m_mousePosition; }
        set{ m_mousePosition = value; }
    }
    
    /// <summary>
    /// Pass-through override that behaves like the inherited property.
    /// </summary>
    public override Vector2 stick1
    {
        get{ return base.stick1; }
        set{ base.stick1 = value; }
    }

    public override bool crouch         
    {
        get{return m_crouch;}
        set{ m_crouch = value;}
    }

}
