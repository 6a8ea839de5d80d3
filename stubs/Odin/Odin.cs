// Stand-in for Odin Inspector: the base class and attribute that mark Odin-serialized fields.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute
    {
    }
}
