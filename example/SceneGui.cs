using UnityEngine;

/// <summary>
/// What a scene file holds for a GUI control: its object under a parent, its rectangle, and the
/// event bindings that wire it to the game's handlers.
/// </summary>
public static class SceneGui {

	public static T Control<T>(Transform parent, string name, float x, float y, float w, float h) where T : dfControl {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		T control = go.AddComponent<T>();
		control.RelativePosition = new Vector3(x, y, 0f);
		control.Width = w;
		control.Height = h;
		return control;
	}

	/// <summary>
	/// A scene binding: the source's event calls the target's method. It lives on the source's object.
	/// </summary>
	public static dfEventBinding Bind(Component source, string eventName, Component target, string method) {
		dfEventBinding binding = source.gameObject.AddComponent<dfEventBinding>();
		binding.DataSource = new dfComponentMemberInfo { Component = source, MemberName = eventName };
		binding.DataTarget = new dfComponentMemberInfo { Component = target, MemberName = method };
		return binding;
	}
}
