/*
 * Movement controller whose defaults are the Maximillian aim combat movement and the Maximillian
 * normal physic movement; its creation and update overrides only call the base controller.
 */
using UnityEngine;

public class SideviewMaximillianMovementController : MovementController
{
    public SideviewMaximillianMovementController() { }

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
        SetCombatMovement(typeof(CMSideviewMaximillianAim));
    }

    public override void SetDefaultPhysicMovement()
    {
        SetPhysicMovement(typeof(PMSideviewMaximillianNormal));
    }
}
