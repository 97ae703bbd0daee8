using UnityEngine;

/// <summary>
/// Marks a tile of the map's path.
/// </summary>
public class Tile : MonoBehaviour {
}
