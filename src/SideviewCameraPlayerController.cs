/*
 * Each frame, after the base update, either resets input or feeds inputController.aiming into
 * stick2 of a camera pawn input; movement and triggers are not forwarded.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Controllers/SideviewCameraPlayerController")]
public class SideviewCameraPlayerController : SideviewPlayerController
{
    public override void Init()
    {
        m_input = new SideviewCameraPawnInput();
        
        base.Init();
    }

    public override bool IsHumanPlayer()
    {   return true; }
    
    public override void ControllerUpdate()
    {
        base.ControllerUpdate();
        
        if( !ShouldUpdate() )
        {
            ResetInput();
            return;
        }
        
        SideviewCameraPawnInput pawnInput = (SideviewCameraPawnInput)m_input;
        
        // Desktop accumulates aiming scaled by 0.2; other platforms overwrite stick2 with it.
        if( GameManager.s_platformID == GameManager.PlatformID.WIN
        ||  GameManager.s_platformID == GameManager.PlatformID.MAC )
        {   pawnInput.stick2 += inputController.aiming * 0.2f; }
        else
        {   pawnInput.stick2 = inputController.aiming; }
    }
}
