/*
 * Members are declared out of numeric order; by value, Low is 0, Medium 1 and High 2.
 */
using UnityEngine;
public enum WaterQuality
{
    High = 0x2,
    Low = 0,
    Medium = 1,
}
