/*
 * Identifies a left, right or middle foot as integers zero to two.
 */
using UnityEngine;

public enum Foot
{
    Left = 0,
    Right = 1,
    Middle = 2
}
