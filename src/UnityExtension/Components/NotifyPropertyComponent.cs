using System.ComponentModel;
using UnityEngine;

namespace UnityExtension.Components
{
    /// <summary>
    /// A component that tells listeners when one of its properties changes.
    /// </summary>
    public abstract class NotifyPropertyComponent : MonoBehaviour, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
