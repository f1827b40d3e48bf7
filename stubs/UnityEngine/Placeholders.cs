// Stand-in for Unity's UnityEngine.Serialization and UnityEngine.Internal namespaces: one attribute each, no behaviour.
using System;

namespace UnityEngine.Serialization
{
    /// <summary>Names a field's former serialized name.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.Internal
{
    /// <summary>Marks members left out of the documentation.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ExcludeFromDocsAttribute : Attribute
    {
    }
}
