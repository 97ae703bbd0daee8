/*
 * Six isometric directions: four compass headings plus vertical up and down.
 */
using UnityEngine;

public enum IsoDirection
{
    North,
    East,
    South,
    West,
    Up,
    Down
}
