/*
 * Routes method calls on NetworkIdentityComponent objects over the legacy Unity network or, when
 * no connection is open, straight to the object through reflection. Each RPC overload sends the
 * target's view id and the method name to one of the [RPC] receivers on this component's
 * NetworkView. The receiver looks up the NetworkView with that id, takes its observed object and
 * invokes the named method on it. Object arrays travel as a single string made by ClassSerializer;
 * the other overloads send one typed value. One instance must exist in the scene and is reached
 * through Instance.
 */
using UnityEngine;
using System.Linq;
using System.Reflection;
using GameLibrary.Persistence;
using GameLibrary.Extensions;

namespace UnityExtension.NetworkExtension
{
    public partial class RPCExtended : MonoBehaviour
    {
        /// <summary>
        /// Outgoing calls go through this view, so the receivers below run on the component holding
        /// the matching view on each peer.
        /// </summary>
        public NetworkView NetworkView;

        private static RPCExtended instance;

        public static RPCExtended Instance
        {
            get
            {
                // Unity's == null is also true for a destroyed component, so a destroyed cached
                // instance triggers a new search. FindObjectOfType finds only active objects.
                if (instance == null)
                {
                    instance = FindObjectOfType<RPCExtended>();

                    if (instance == null)
                        throw new System.Exception("Please add one RPC Extended object to the scene with a network view attached to it");
                }

                return instance;
            }
        }

        /// <summary>
        /// Sends to one player only. The parameters are serialized into one string because they
        /// travel as a single RPC argument, and CallMethodAllParameters rebuilds them.
        /// </summary>
        public void RPC(NetworkIdentityComponent networkIdentity, string methodName, NetworkPlayer networkPlayer, object[] parameter)
        {
            if (NetworkHelper.NetworkGame)
            {
                this.NetworkView.RPC(
                    "CallMethodAllParameters",
                    networkPlayer,
                    networkIdentity.NetworkView.viewID, methodName, ClassSerializer.Serialize<object[]>(parameter));
            }
            else
            {
                // The array itself becomes the argument list, so element k goes to the method's
                // parameter k.
                InvokeMethod(networkIdentity, methodName, parameter);
            }
        }

        public void RPC(NetworkIdentityComponent networkIdentity, string methodName, RPCMode rpcMode, object[] parameter)
        {
            if (NetworkHelper.NetworkGame)
            {
                this.NetworkView.RPC(
                    "CallMethodAllParameters",
                    rpcMode,
                    networkIdentity.NetworkView.viewID, methodName, ClassSerializer.Serialize<object[]>(parameter));
            }
            else
            {
                InvokeMethod(networkIdentity, methodName, parameter);
            }
        }

        /// <summary>
        /// Targets a parameterless method. Offline, InvokeMethod receives an empty params array,
        /// which fits such a method.
        /// </summary>
        public void RPC(NetworkIdentityComponent networkIdentity, string methodName, RPCMode rpcMode)
        {
            if (NetworkHelper.NetworkGame)
                this.NetworkView.RPC("CallMethodVoid", rpcMode, networkIdentity.NetworkView.viewID, methodName);
            else
                InvokeMethod(networkIdentity, methodName);
        }

        /// <summary>
        /// Each typed overload sends its single value to the receiver named after its type.
        /// Offline, the value is wrapped into a one-element argument list.
        /// </summary>
        public void RPC(NetworkIdentityComponent networkIdentity, string methodName, RPCMode rpcMode, int parameter)
        {
            if (NetworkHelper.NetworkGame)
                this.NetworkView.RPC("CallMethodInt", rpcMode,
                    networkIdentity.NetworkView.viewID, methodName, parameter);
            else
                InvokeMethod(networkIdentity, methodName, parameter);
        }

        public void RPC(NetworkIdentityComponent networkIdentity, string methodName, RPCMode rpcMode, bool parameter)
        {
            if (NetworkHelper.NetworkGame)
                this.NetworkView.RPC("CallMethodBool", rpcMode,
                    networkIdentity.NetworkView.viewID, methodName, parameter);
            else
                InvokeMethod(networkIdentity, methodName, parameter);
        }

        public void RPC(NetworkIdentityComponent networkIdentity, string methodName, RPCMode rpcMode, NetworkViewID parameter)
        {
            if (NetworkHelper.NetworkGame)
                this.NetworkView.RPC("CallMethodViewID", rpcMode,
                    networkIdentity.NetworkView.viewID, methodName, parameter);
            else
                InvokeMethod(networkIdentity, methodName, parameter);
        }


        public void RPC(NetworkIdentityComponent networkIdentity, string methodName, RPCMode rpcMode, string parameter)
        {
            if (NetworkHelper.NetworkGame)
                this.NetworkView.RPC("CallMethodString", rpcMode,
                    networkIdentity.NetworkView.viewID, methodName, parameter);
            else
                InvokeMethod(networkIdentity, methodName, parameter);
        }

        public void RPC(NetworkIdentityComponent networkIdentity, string methodName, RPCMode rpcMode, double parameter)
        {
            if (NetworkHelper.NetworkGame)
                this.NetworkView.RPC("CallMethodDouble", rpcMode, networkIdentity.NetworkView.viewID, methodName, parameter);
            else
                InvokeMethod(networkIdentity, methodName, parameter);
        }

        public void RPC(NetworkIdentityComponent networkIdentity, string methodName, RPCMode rpcMode, float parameter)
        {
            if (NetworkHelper.NetworkGame)
                this.NetworkView.RPC("CallMethodFloat", rpcMode,
                    networkIdentity.NetworkView.viewID, methodName, parameter);
            else
                InvokeMethod(networkIdentity, methodName, parameter);
        }

        /// <summary>
        /// There is no offline branch, so outside a network game nothing happens. The owner is sent
        /// as its int value.
        /// </summary>
        public void SetOwner(NetworkIdentityComponent networkIdentity, RPCMode rpcMode, Owner owner)
        {
            if (NetworkHelper.NetworkGame)
                this.NetworkView.RPC("SetOwnerRPC", rpcMode,
                    networkIdentity.NetworkView.viewID, (int)owner);
        }

        /// <summary>
        /// Offline path that looks the method up on the component's own runtime type, public or
        /// not. A lookup by name alone throws AmbiguousMatchException when the type has overloads
        /// of that name, so the name must identify exactly one method.
        /// </summary>
        private static void InvokeMethod(NetworkIdentityComponent networkIdentity, string methodName, params object[] parameter)
        {
            var methodInfo = networkIdentity.GetType().GetMethod(methodName,
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);

            methodInfo.Invoke(networkIdentity, parameter);
        }

        [RPC]
        private void SetOwnerRPC(NetworkViewID networkViewId, int owner)
        {
            // Throws ArgumentException when no NetworkView in the scene has this id.
            object observedObject = RPCExtended.GetObservedObject(networkViewId);
        }

        private static object GetObservedObject(NetworkViewID networkViewId)
        {
            // Scans all loaded active NetworkViews on every call, comparing view ids with Equals.
            var networkView = FindObjectsOfType<NetworkView>().FirstOrDefault(x => x.viewID.Equals(networkViewId));

            if (networkView == null)
                throw new System.ArgumentException("The NetworkView with the networkViewId: " + networkViewId + " could not be found");

            // Returns whatever the view observes; for views created by NetworkIdentityComponent,
            // that is the component itself.
            return networkView.observed;
        }

        [RPC]
        void CallMethodViewID(NetworkViewID networkViewId, string methodName, NetworkViewID viewId)
        {
            CallMethod(networkViewId, methodName, viewId);
        }

        [RPC]
        void CallMethodFloat(NetworkViewID networkViewId, string methodName, float floatParameter)
        {
            CallMethod(networkViewId, methodName, floatParameter);
        }

        [RPC]
        void CallMethodDouble(NetworkViewID networkViewId, string methodName, double doubleParameter)
        {
            CallMethod(networkViewId, methodName, doubleParameter);
        }

        [RPC]
        void CallMethodBool(NetworkViewID networkViewId, string methodName, bool boolParameter)
        {
            CallMethod(networkViewId, methodName, boolParameter);
        }

        [RPC]
        void CallMethodString(NetworkViewID networkViewId, string methodName, string stringParameter)
        {
            CallMethod(networkViewId, methodName, stringParameter);
        }

        [RPC]
        void CallMethodVoid(NetworkViewID networkViewId, string methodName)
        {
            // A bare null binds to the params array itself, so Invoke receives a null argument
            // list, which matches a parameterless method.
            CallMethod(networkViewId, methodName, null);
        }

        [RPC]
        void CallMethodAllParameters(NetworkViewID networkViewId, string methodName, string allParameter)
        {
            // Restores the object array sent by the object[] RPC overloads.
            var allParameterList = ClassSerializer.Deserialize<object[]>(allParameter);

            // The array is passed as the params array itself, so each element becomes a separate
            // argument.
            CallMethod(networkViewId, methodName, allParameterList);
        }

        [RPC]
        void CallMethodInt(NetworkViewID networkViewId, string methodName, int intParameter)
        {
            CallMethod(networkViewId, methodName, intParameter);
        }

        /// <summary>
        /// Shared by all receivers: resolves the view id to its observed object and invokes the
        /// named instance method on it, public or not. An unknown name throws ArgumentException
        /// naming both the method and the object.
        /// </summary>
        private void CallMethod(NetworkViewID networkViewId, string methodName, params object[] parameter)
        {
            object observedObject = RPCExtended.GetObservedObject(networkViewId);

            // Same lookup rules as InvokeMethod, so a method name with overloads throws
            // AmbiguousMatchException.
            var methodInfo = observedObject.GetType().GetMethod(methodName,
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);

            if (methodInfo == null)
                throw new System.ArgumentException("Method not found: " + methodName + " | " + observedObject);

            methodInfo.Invoke(observedObject, parameter);
        }
    }
}
