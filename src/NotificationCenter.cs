using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Delivers named notifications by SendMessage to the observers registered for that name. An
/// observer is registered once, and destroyed observers are dropped.
/// </summary>
public class NotificationCenter {

	private static NotificationCenter defaultCenter;
	private Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

	public static NotificationCenter DefaultCenter {
		get {
			if (defaultCenter == null) {
				defaultCenter = new NotificationCenter();
			}
			return defaultCenter;
		}
	}

	public void AddObserver(Component observer, string name) {
		if (!observers.ContainsKey(name)) {
			observers[name] = new List<Component>();
		}
		if (!observers[name].Contains(observer)) {
			observers[name].Add(observer);
		}
	}

	public void PostNotification(Component sender, string name) {
		PostNotification(sender, name, null);
	}

	public void PostNotification(Component sender, string name, Hashtable data) {
		List<Component> list;
		if (!observers.TryGetValue(name, out list)) {
			return;
		}
		list.RemoveAll(o => o == null);
		foreach (Component observer in list.ToArray()) {
			observer.SendMessage(name, data, SendMessageOptions.DontRequireReceiver);
		}
	}
}
