/*
 * AI controller component that adds nothing beyond AIController.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Controllers/PirateController")]
public class PirateController : AIController
{
    public PirateController()
    {}
}
