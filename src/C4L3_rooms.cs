/*
 * Serializable holder of five public LogicParent references, with no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class C4L3_rooms
{
    public LogicParent room08_transition;
    public LogicParent room09_shaft2;
    public LogicParent room10_cargoride;
    public LogicParent room10_cargoride02;
    public LogicParent hangar;
}
