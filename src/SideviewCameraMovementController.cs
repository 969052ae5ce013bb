/*
 * Side-view camera controller whose default combat movement is camera aiming and which turns
 * physic movements off.
 */
using UnityEngine;

public class SideviewCameraMovementController : MovementController
{
    public SideviewCameraMovementController() {}
    
    public override void SetDefaultCombatMovement()
    {
        SetCombatMovement(typeof(CMSideviewCameraAim));
    }

    public override void SetDefaultPhysicMovement()
    {
        DisablePhysicMovements();
    }
}
