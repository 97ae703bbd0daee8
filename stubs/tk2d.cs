// Stand-in for the 2D Toolkit types the game names: tk2dUILayout's bounds and the sprite
// collection type. Not the library's code.
using UnityEngine;

public class tk2dUILayout : MonoBehaviour
{
	public Vector3 bMin, bMax;
}

public class tk2dSpriteCollectionData : MonoBehaviour { }
