/*
 * Declares three parameterless, serializable UnityEvent subclasses whose listeners can be assigned
 * and saved in the Unity inspector.
 */
namespace SyreRix {
	using System;

	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;
	using UnityEngine.Assertions;

	/// <summary>
	/// Without Serializable, Unity would not save listeners assigned in the inspector to fields of
	/// these types.
	/// </summary>
	[Serializable]
	public class PowerUpEvent : UnityEvent { }

	[Serializable]
	public class RefreshedEvent : UnityEvent { }

	[Serializable]
	public class TapEvent : UnityEvent { }
}
