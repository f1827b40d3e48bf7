/*
 * Base class for the components that RPCExtended calls, giving each one a NetworkView that
 * observes it.
 */
using UnityEngine;
using UnityExtension.Components;

namespace UnityExtension.NetworkExtension
{
    public abstract class NetworkIdentityComponent : NotifyPropertyComponent
    {
        public NetworkView NetworkView;

        public void Reset()
        {
            this.CreateNewIdentify();
        }

        public void CreateNewIdentify()
        {
            if (this.NetworkView == null)
            {
                // A view is added only when the field is empty. Setting observed to this lets
                // RPCExtended map the view id back to this component, and synchronization Off
                // limits the view to RPCs.
                this.NetworkView = this.gameObject.AddComponent<NetworkView>();
                this.NetworkView.observed = this;
                this.NetworkView.stateSynchronization = NetworkStateSynchronization.Off;
            }
        }
    }
}
