/*
 * Adds nothing to WeaponAttachment; the base behavior applies unchanged.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Weapons/WeaponAttachmentScanner")]
public class WeaponAttachmentScanner : WeaponAttachment
{

}
