/*
 * Concrete serializable UnityEvent types for handlers that take one bool or one int.
 */
using System;
using UnityEngine.Events;

namespace Assets.game.views {

	[Serializable]
	public class UnityBoolEvent : UnityEvent<bool> {
	}

	[Serializable]
	public class UnityIntEvent : UnityEvent<int> {
	}

}
