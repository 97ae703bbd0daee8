/*
 * Static helpers that map iso directions to axis vectors and project iso points onto 2D screen
 * coordinates.
 */
using UnityEngine;

public class Isometric {

	public Isometric () {}

	public static Vector3 vectorToIsoDirection (IsoDirection dir)
	{
		switch (dir) {
		case IsoDirection.North:
			return Vector3.right;
		case IsoDirection.East:
			return Vector3.down;
		case IsoDirection.South:
			return Vector3.left;
		case IsoDirection.West:
			return Vector3.up;
		case IsoDirection.Up:
			return Vector3.forward;
		case IsoDirection.Down:
			return Vector3.back;
		default:
			return Vector2.zero;
		}
	}
	
	/// <summary>
    /// Converts a iso coordinate to a 2D coordinate
    /// </summary>
    public static Vector2 isoProjection(Vector3 pt)
    {
        Vector2 result = new Vector2(0f, 0f);
		// Example: (1,0,0) maps to (0.93, 0.59) and (0,1,2) to (-0.93, 2.59); z only lifts the
		// point vertically.
		result.x = ( pt.x - pt.y ) * 0.93f;
		result.y = ( pt.x + pt.y ) * 0.59f;
		result.y += pt.z;
        return result;
    }
}
