// Stand-in for Odin Inspector (Sirenix.OdinInspector, Sirenix.Serialization): inspector
// attributes that do nothing at run time, and the base class of serialized assets.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class TitleGroupAttribute : Attribute
    {
        public TitleGroupAttribute(string title)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string memberName, object optionalValue)
        {
        }
    }
}

namespace Sirenix.Serialization
{
    public class SerializedScriptableObject : ScriptableObject
    {
    }
}
