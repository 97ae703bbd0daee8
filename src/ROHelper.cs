using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Camera, canvas, audio and graphic helpers shared by the game's scripts.
/// </summary>
public class ROHelper {

	/// <summary>
	/// The world bounds the camera sees, Camera.main when cam is null.
	/// </summary>
	public static Bounds ViewPortInCamWorldBounds(Camera cam) {
		if (cam == null) {
			cam = Camera.main;
		}
		Vector3 min = cam.ViewportToWorldPoint(new Vector3(0, 0, 0));
		Vector3 max = cam.ViewportToWorldPoint(new Vector3(1, 1, 0));
		return new Bounds((min + max) / 2, max - min);
	}

	/// <summary>
	/// The world point at viewport (x, y) of the camera, for laying out canvases on it.
	/// </summary>
	public static Vector2 ViewPortToCanvasPos(float x, float y, Camera cam) {
		return cam.ViewportToWorldPoint(new Vector3(x, y, 0));
	}

	/// <summary>
	/// Plays the clip once from a temporary audio source at pos.
	/// </summary>
	public static void PlayClipAtPoint(AudioClip clip, Vector3 pos, float volume) {
		GameObject go = new GameObject("One shot audio");
		go.transform.position = pos;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.Play();
		GameObject.Destroy(go);
	}

	public static void SetGraphicAlpha(Graphic graphic, float alpha) {
		Color c = graphic.color;
		c.a = alpha;
		graphic.color = c;
	}

	/// <summary>
	/// Shrinks t on screens narrower than the 1242 x 2208 design, keeping it whole on screen.
	/// </summary>
	public static void ScaleByScreenRatio(Transform t) {
		float ratio = ((float)Screen.width / Screen.height) / (1242f / 2208f);
		ratio = Mathf.Min(1f, ratio);
		t.localScale = new Vector3(ratio, ratio, 1);
	}

	public static bool FloatsNearValue(float a, float b, float epsilon) {
		return Mathf.Abs(a - b) <= epsilon;
	}
}
