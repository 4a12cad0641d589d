// Stand-in for the platform store (in-app billing) that IAPManager buys through: no prices, and no purchase is paid, written for this project.
using System;
using UnityEngine;

public static class StoreService {
	// Only a test changes this; the store answers every purchase as not paid otherwise.
	private static bool _answerPaid;

	// No product has a price to show.
	public static string GetPrice(string productId) {
		return null;
	}

	// Answers at once, before Buy returns.
	public static void Buy(string productId, Action<bool> callback) {
		bool paid = _answerPaid;
		Debug.Log("Store: buy " + productId + (paid ? " - paid" : " - not paid"));
		if (callback != null) {
			callback(paid);
		}
	}

	public static void OpenStorePage() {
		Debug.Log("Store: open store page");
	}

	// Tests only: makes every later purchase answer paid (true) or not paid (false, the start).
	public static void AnswerPaidForTests(bool paid) {
		_answerPaid = paid;
	}
}
