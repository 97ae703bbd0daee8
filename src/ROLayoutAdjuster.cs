using UnityEngine;

/// <summary>
/// Marks a menu that ROWindowsHelper scales by the screen ratio when it shows it.
/// </summary>
public class ROLayoutAdjuster : MonoBehaviour {
}
