using UnityEngine;

[AddComponentMenu("Scripts/Properties/GravityBeamIndicator")]
/* A simple ring-fader to warn us that we're aiming at an object the gravity beam can reach. */
public class GravityBeamIndicator : IconIndicator
{
    public float m_coneAngle = 30.0f;

    protected override void LateUpdate() {
        //Calcualte the angle between our aiming direction and 
        //the relative position of the object that we are able to grab.
        //Modify fade based on this relation.
        if (player != null) {
            CharacterPawn p = player.GetComponent<CharacterPawn>();
            if (p != null && p.weapon != null && p.IsAiming()) {
                float angle = Vector3.Angle(p.aimDirection, transform.position - p.weapon.transform.position);
                // Alpha is 0.5 when aiming straight at the object and 0 at half the cone angle or
                // beyond. With a 30° cone, 7.5° gives 0.25.
                SetAlpha(0.5f - Mathf.Clamp(angle / m_coneAngle, 0.0f, 0.5f));
            } else {
                SetAlpha(0.0f);
            }
        }
        // Runs after the alpha is set. With no player the alpha is left as it was.
        base.LateUpdate();
    }
}
