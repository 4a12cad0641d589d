// Stand-in for Reign's MessageBoxManager (native message boxes): prints each box; a Yes/No box waits for the host's answer. Written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Reign {

	public static class MessageBoxManager {
		// Yes/No boxes still open, oldest first; Answer closes the oldest.
		private static readonly Queue<Action<MessageBoxResult>> _waiting = new Queue<Action<MessageBoxResult>>();

		// Host: whether a Yes/No box waits for an answer.
		public static bool Pending {
			get { return _waiting.Count > 0; }
		}

		public static void Show(string title, string message) {
			Debug.Log("Message box: " + title + " - " + message + " [OK]");
		}

		public static void Show(string title, string message, MessageBoxTypes type, Action<MessageBoxResult> callback) {
			Debug.Log("Message box: " + title + " - " + message + " [Yes] [No]");
			_waiting.Enqueue(callback);
		}

		// Host: answers the oldest open Yes/No box; does nothing when none is open.
		public static void Answer(bool yes) {
			if (_waiting.Count == 0) {
				return;
			}
			Action<MessageBoxResult> callback = _waiting.Dequeue();
			if (callback != null) {
				callback(yes ? MessageBoxResult.Yes : MessageBoxResult.No);
			}
		}
	}
}
