/*
 * Feeds the shared inputController's movement, aiming and triggers into a bot pawn input each
 * frame, and resets input instead when ShouldUpdate is false.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Controllers/SideviewBotPlayerController")]
public class SideviewBotPlayerController : SideviewPlayerController
{
    public override void Init()
    {
        // Set before base.Init so the input exists during base initialisation.
        m_input = new SideviewBotPawnInput();
        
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
        
        SideviewBotPawnInput pawnInput = (SideviewBotPawnInput)m_input;
        pawnInput.stick1 = inputController.movement;
        
        // Desktop adds aiming scaled by 0.2 each frame, so holding (1,0) moves stick2 by 0.2 per
        // frame; other platforms copy aiming as is.
        if( GameManager.s_platformID == GameManager.PlatformID.WIN
        ||  GameManager.s_platformID == GameManager.PlatformID.MAC )
        {   pawnInput.stick2 += inputController.aiming * 0.2f; }
        else
        {   pawnInput.stick2 = inputController.aiming; }
        
        pawnInput.trigger1 = inputController.trigger1;
        pawnInput.trigger2 = inputController.trigger2;
        pawnInput.trigger3 = inputController.trigger3;
    }
}
