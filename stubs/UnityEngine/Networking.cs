// Stand-in for Unity's legacy networking (Network, NetworkView, BitStream, RPC): no peers unless the host adds some;
// RPCs are delivered to the local [RPC] methods.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>Who receives an RPC.</summary>
public enum RPCMode
{
    Server = 0,
    Others = 1,
    OthersBuffered = 5,
    All = 2,
    AllBuffered = 6
}

/// <summary>How a NetworkView synchronises its observed component.</summary>
public enum NetworkStateSynchronization
{
    Off = 0,
    ReliableDeltaCompressed = 1,
    Unreliable = 2
}

/// <summary>The local peer's role.</summary>
public enum NetworkPeerType
{
    Disconnected = 0,
    Server = 1,
    Client = 2,
    Connecting = 3
}

/// <summary>Marks a method that can be called through NetworkView.RPC.</summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class RPCAttribute : Attribute
{
}

/// <summary>A peer of the network session.</summary>
[Serializable]
public struct NetworkPlayer
{
    private readonly int index;

    public NetworkPlayer(int index) => this.index = index;
    public override string ToString() => this.index.ToString();
}

/// <summary>Identifies a NetworkView across peers.</summary>
[Serializable]
public struct NetworkViewID
{
    private readonly int id;

    internal NetworkViewID(int id) => this.id = id;
    public override string ToString() => "ViewID " + this.id;
}

/// <summary>Details passed to RPC and serialization callbacks.</summary>
public struct NetworkMessageInfo
{
}

/// <summary>The network session: disconnected with no peers unless the host sets them.</summary>
public static class Network
{
    private static NetworkPlayer[] peers = new NetworkPlayer[0];

    public static NetworkPeerType peerType { get; private set; }
    public static bool isServer => peerType == NetworkPeerType.Server;
    public static NetworkPlayer player => new NetworkPlayer(0);
    public static NetworkPlayer[] connections => peers;

    /// <summary>Host: sets the local role and the connected peers.</summary>
    public static void SetPeers(NetworkPeerType type, params NetworkPlayer[] connections)
    {
        peerType = type;
        peers = connections;
    }

    /// <summary>Instantiates locally.</summary>
    public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
    {
        return Object.Instantiate(prefab, position, rotation);
    }

    /// <summary>Destroys locally.</summary>
    public static void Destroy(GameObject gameObject) => Object.Destroy(gameObject);

    internal static void Clear() => SetPeers(NetworkPeerType.Disconnected);
}

/// <summary>Sends RPCs for its GameObject; delivery is local.</summary>
public class NetworkView : Behaviour
{
    private static int lastId;

    public Component observed { get; set; }
    public NetworkStateSynchronization stateSynchronization { get; set; } = NetworkStateSynchronization.ReliableDeltaCompressed;

    [field: NonSerialized]
    public NetworkViewID viewID { get; set; } = new NetworkViewID(++lastId);

    /// <summary>Calls the [RPC] method locally unless the mode sends only to others (or the server when not serving).</summary>
    public void RPC(string name, RPCMode mode, params object[] args)
    {
        if (mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer))
            this.Deliver(name, args);
    }

    public void RPC(string name, NetworkPlayer target, params object[] args)
    {
        if (target.Equals(Network.player))
            this.Deliver(name, args);
    }

    private void Deliver(string name, object[] args)
    {
        var receivers = this.gameObject.components.OfType<MonoBehaviour>().Cast<Component>().ToList();
        if (this.observed != null && !receivers.Contains(this.observed))
            receivers.Add(this.observed);
        foreach (var receiver in receivers)
        {
            for (var t = receiver.GetType(); t != null; t = t.BaseType)
            {
                var method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.IsDefined(typeof(RPCAttribute)));
                if (method == null)
                    continue;
                var arguments = args.ToList();
                if (method.GetParameters().Length == args.Length + 1)
                    arguments.Add(default(NetworkMessageInfo));
                method.Invoke(receiver, arguments.ToArray());
                break;
            }
        }
    }
}

/// <summary>A queue of values: written in order while isWriting, then read back in the same order.</summary>
public class BitStream
{
    private readonly Queue<object> values = new Queue<object>();

    public bool isWriting { get; set; } = true;

    public void Serialize<T>(ref T value)
    {
        if (this.isWriting)
            this.values.Enqueue(value);
        else
            value = (T)this.values.Dequeue();
    }
}
