// Stand-in for Unity's UnityEngine.Serialization and UnityEngine.Internal namespaces: one empty attribute each, no behaviour.
using System;

namespace UnityEngine.Serialization
{
    /// <summary>Names a field's former serialized name.</summary>
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
    }
}

namespace UnityEngine.Internal
{
    /// <summary>Marks members left out of the documentation.</summary>
    public sealed class ExcludeFromDocsAttribute : Attribute
    {
    }
}
