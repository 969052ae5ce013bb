/*
 * Movement controller for side-view bots whose defaults are the bot aim combat movement and the
 * bot normal physic movement; its creation and update overrides only call the base versions.
 */
using UnityEngine;

public class SideviewBotMovementController : MovementController
{
    public SideviewBotMovementController() { }

    protected override void OnPawnCreated()
    {
        base.OnPawnCreated();
    }

    public override void MovementControllerUpdate()
    {
        base.MovementControllerUpdate();
    }

    public override void MovementsUpdate()
    {
        base.MovementsUpdate();
    }

    public override void SetDefaultCombatMovement()
    {
        SetCombatMovement(typeof(CMSideviewBotAim));
    }

    public override void SetDefaultPhysicMovement()
    {
        SetPhysicMovement(typeof(PMSideviewBotNormal));
    }
}
