/*
 * Generic base for singleton components that survive scene loads. Instance finds an existing T, or
 * creates a hidden GameObject hosting one; Awake keeps the first instance and destroys any later
 * duplicate.
 */
using UnityEngine;

public class PersistentSingleton<T> : MonoBehaviour where T : Component {

	private static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T>();
				if (_instance == null) {
					// The created host is hidden from the hierarchy and not saved with the scene.
					GameObject obj = new GameObject {
						hideFlags = HideFlags.HideAndDontSave
					};
					_instance = obj.AddComponent<T>();
				}
			}
			return _instance;
		}
	}

	public virtual void Awake() {
		DontDestroyOnLoad(gameObject);
		
		if (_instance == null) {
			_instance = this as T;
		}
		else if (_instance != this) {
			Destroy(gameObject);
		}
	}
}
