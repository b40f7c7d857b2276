using System;
using UnityEngine;
using UnityEngine.Events;

namespace SyreRix
{
	/// <summary>
	/// A serializable class that is used to create <see cref="UnityEvent" />s for when a <see cref="PowerButton" /> is depressed down.
	/// </summary>
	[System.Serializable]
	public class PowerButtonDownEvent : UnityEvent 
	{

	}

}
