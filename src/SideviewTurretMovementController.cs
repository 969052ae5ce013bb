/*
 * Side-view turret controller that defaults to turret aiming and turns physic movements off.
 */
using UnityEngine;

public class SideviewTurretMovementController : MovementController
{
    public SideviewTurretMovementController() { }
    
    public override void SetDefaultCombatMovement()
    {
        SetCombatMovement(typeof(CMSideviewTurretAim));
    }

    public override void SetDefaultPhysicMovement()
    {
        DisablePhysicMovements();
    }
}
