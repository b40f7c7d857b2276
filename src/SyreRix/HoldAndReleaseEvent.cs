/*
 * Declares a serializable parameterless UnityEvent subclass, so its listeners can be assigned in
 * Unity's Inspector.
 */
using UnityEngine;
using UnityEngine.Events;
  
namespace SyreRix {
[System.Serializable]
public class HoldAndReleaseEvent : UnityEvent {
}

}
