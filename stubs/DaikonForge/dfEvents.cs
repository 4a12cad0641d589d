// Replacement for the Daikon Forge GUI library (df* types): event delegates, event arguments and member references, written for this project.
using System;
using UnityEngine;

public delegate void MouseEventHandler(dfControl control, dfMouseEventArgs args);

public delegate void PropertyChangedEventHandler<T>(dfControl control, T value);

public delegate void TweenNotification(dfTweenPlayableBase sender);

public class dfMouseEventArgs {
	public dfMouseEventArgs(dfControl source, Vector2 position) {
		Source = source;
		Position = position;
	}

	public dfControl Source { get; private set; }

	// Screen pixels, origin bottom left (as Input.mousePosition).
	public Vector2 Position { get; private set; }

	public bool Used { get; private set; }

	public void Use() {
		Used = true;
	}
}

public class dfTouchEventArgs : dfMouseEventArgs {
	public dfTouchEventArgs(dfControl source, Vector2 position) : base(source, position) {
	}
}

// A member (event, property, field or method) of a component, named as a string.
[Serializable]
public class dfComponentMemberInfo {
	public Component Component { get; set; }

	public string MemberName { get; set; }
}
