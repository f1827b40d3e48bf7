using System.Collections.Generic;

namespace GameLibrary.Binding
{
    /// <summary>
    /// A list that bound views read and the XmlSerializer writes as a plain list. No caller
    /// subscribes to changes, so it adds nothing to List&lt;T&gt;.
    /// </summary>
    public class ObservableList<T> : List<T>
    {
    }
}
