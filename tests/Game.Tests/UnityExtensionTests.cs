/*
 * Tests a Unity extension library against a simulated engine host, covering layer sorting, RPC
 * relaying, serialization of synchronized properties, object pooling, texture marking and path
 * joining. Every test first calls EngineHost.Reset so that each one starts from a fresh host.
 * Objects are often built inactive and then activated, so their components are fully configured
 * before EngineHost.Step runs a frame. The small helpers build renderer objects, read sorting
 * values back as tuples and attach a LayerController with its groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityExtension;
using UnityExtension.LayerExtensions;
using UnityExtension.NetworkExtension;
using UnityExtension.ObjectPooling;
using UnityExtension.UI.TextureExtension;
using Xunit;

/// <summary>A script that other peers call by name.</summary>
public class RemoteTarget : NetworkIdentityComponent
{
    /// <summary>
    /// Holds the damage followed by the caller, so Hit(2, "a") leaves "2a" and the RPC test can
    /// tell which call ran last.
    /// </summary>
    public string Last;

    /// <summary>
    /// Reached by name through RPCExtended with its arguments packed in an object array; each call
    /// raises PropertyChanged for "Last", which the RPC test counts.
    /// </summary>
    public void Hit(int damage, string by)
    {
        this.Last = damage + by;
        this.NotifyPropertyChanged("Last");
    }
}

/// <summary>A script whose state the network keeps in step.</summary>
public class SyncedState : SychronizedNotifyComponent
{
    /// <summary>
    /// The four properties cover an int, a float, a Vector3 and an enum, and the serialization test
    /// expects each to arrive on the receiver with the sender's value.
    /// </summary>
    [Synchronized] public int Score { get; set; }
    [Synchronized] public float Speed { get; set; }
    [Synchronized] public Vector3 Spot { get; set; }
    [Synchronized] public NetworkPeerType Role { get; set; }
}

/// <summary>A script marking a type the network cannot send.</summary>
public class BadSyncedState : SychronizedNotifyComponent
{
    /// <summary>
    /// A string property, which the serialization test expects to log an error containing
    /// "Synchronized Attributes only work" once a frame has run.
    /// </summary>
    [Synchronized] public string Name { get; set; }
}

public class UnityExtensionTests
{
    private static GameObject Drawn(string name, params Type[] renderers) => new GameObject(name, renderers);

    /// <summary>
    /// The found component is cast to Renderer, so type must be a Renderer type; the tuple is layer
    /// name, layer id and order in layer.
    /// </summary>
    private static (string, int, int) Sorting(GameObject go, Type type = null)
    {
        var r = (Renderer)go.GetComponent(type ?? typeof(Renderer));
        return (r.sortingLayerName, r.sortingLayerID, r.sortingOrder);
    }

    /// <summary>
    /// Each array becomes one LayerGroup in the given order, and the tests expect a later group to
    /// sit one order above the one before it.
    /// </summary>
    private static LayerController Layers(GameObject go, int layer, params GameObject[][] groups)
    {
        var controller = go.AddComponent<LayerController>();
        controller.SortingLayerID = layer;
        controller.LayerGroups = groups.Select(g => new LayerGroup { GameObjects = g }).ToArray();
        return controller;
    }

    [Fact]
    public void LayerControllerSortsItsRenderersAndBringsThemToTheForegroundAndBack()
    {
        // Layer ids 3, 4 and 5 are expected to carry the names "Middleground", "Foreground" and
        // "UI Layer". With a base of 10, the mesh in the second group gets 11. Moving to the
        // foreground changes only the layer and keeps the order.
        EngineHost.Reset();
        var sprite = Drawn("Sprite", typeof(SpriteRenderer));
        var particles = Drawn("Particles", typeof(ParticleSystem), typeof(Renderer));
        var mesh = Drawn("Mesh", typeof(MeshRenderer));
        var root = new GameObject("Layers");
        root.SetActive(false);
        var controller = Layers(root, 3, new[] { sprite, particles }, new[] { mesh });
        controller.OrderInLayerBase = 10;
        var changer = root.AddComponent<LayerChanger>();
        changer.LayerController = controller;
        changer.LayerIdToGoTo = 5;
        // Activated only once the controller and changer hold their settings.
        root.SetActive(true);
        EngineHost.Step();

        Assert.Equal(("Middleground", 3, 10), Sorting(sprite, typeof(SpriteRenderer)));
        Assert.Equal(("Middleground", 3, 10), Sorting(particles));
        Assert.Equal(("Middleground", 3, 11), Sorting(mesh));
        controller.BringToForegroundAndCacheOldLayer(4);
        Assert.Equal(("Foreground", 4, 11), Sorting(mesh));
        controller.BringToOldLayer();
        Assert.Equal(("Middleground", 3, 11), Sorting(mesh));
        changer.BringToForegroundAndCacheOldLayer();
        Assert.Equal(("UI Layer", 5, 10), Sorting(sprite));
        changer.BringToOldLayer();
        Assert.Equal(("Middleground", 3, 10), Sorting(sprite));
    }

    [Fact]
    public void AutoLayerChildsStacksTheChildControllersInConsecutiveOrders()
    {
        // The back controller's two groups are expected to get orders 1 and 2 and the front
        // controller's group order 4, all without logged errors.
        EngineHost.Reset();
        var parent = new GameObject("Stack");
        parent.SetActive(false);
        parent.AddComponent<AutoLayerChilds>();
        var drawn = Enumerable.Range(0, 3).Select(i => Drawn("R" + i, typeof(SpriteRenderer))).ToArray();
        var back = new GameObject("Back");
        back.transform.SetParent(parent.transform);
        Layers(back, 1, new[] { drawn[0] }, new[] { drawn[1] });
        var front = new GameObject("Front");
        front.transform.SetParent(parent.transform);
        Layers(front, 4, new[] { drawn[2] });
        parent.SetActive(true);

        EngineHost.Step();

        Assert.Equal(new[] { 1, 2, 4 }, drawn.Select(d => Sorting(d).Item3));
        Assert.Equal("Foreground", Sorting(drawn[2]).Item1);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RpcCallsTheMethodWithItsParametersOfflineAndThroughTheNetworkRelays()
    {
        EngineHost.Reset();
        var relay = new GameObject("RPC");
        relay.AddComponent<RPCExtended>().NetworkView = relay.AddComponent<NetworkView>();
        var target = new GameObject("Target").AddComponent<RemoteTarget>();
        // Called before any RPC addresses the target.
        target.CreateNewIdentify();
        var changed = new List<string>();
        target.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
        // Starts offline: no network game, so this peer counts as server or single player.
        Assert.True(!NetworkHelper.NetworkGame && NetworkHelper.IsServerOrSinglePlayer);

        RPCExtended.Instance.RPC(target, "Hit", RPCMode.All, new object[] { 2, "a" });
        Assert.Equal("2a", target.Last);
        // Makes this peer a client, and the same RPC is still expected to reach the local target.
        Network.SetPeers(NetworkPeerType.Client, new NetworkPlayer(1));
        Assert.True(NetworkHelper.NetworkGame && !NetworkHelper.IsServerOrSinglePlayer);
        RPCExtended.Instance.RPC(target, "Hit", RPCMode.All, new object[] { 3, "b" });
        Assert.Equal("3b", target.Last);
        // Addressing a single player instead of an RPCMode is expected to run the method too.
        RPCExtended.Instance.RPC(target, "Hit", Network.player, new object[] { 4, "c" });
        Assert.Equal("4c", target.Last);
        // A method name the target lacks is expected to throw.
        Assert.ThrowsAny<Exception>(() => RPCExtended.Instance.RPC(target, "Missing", RPCMode.All, new object[0]));

        Assert.Same(target, target.NetworkView.observed);
        Assert.Equal(new[] { "Last", "Last", "Last" }, changed);
        Assert.NotNull(NetworkHelper.Instantiate(target.gameObject).GetComponent<RemoteTarget>());
    }

    [Fact]
    public void SynchronizedPropertiesAreWrittenAndReadThroughTheBitStream()
    {
        // OnSerializeNetworkView is non-public, so it is called through reflection. One stream is
        // written by the sender, switched to reading and then read by the receiver. Reading in the
        // order of writing is what brings back each value. The bad component only has to exist
        // while Step runs so that its error gets logged.
        EngineHost.Reset();
        var sender = new GameObject("Sender").AddComponent<SyncedState>();
        var receiver = new GameObject("Receiver").AddComponent<SyncedState>();
        new GameObject("Bad").AddComponent<BadSyncedState>();
        EngineHost.Step();
        sender.Score = 7;
        sender.Speed = 1.5f;
        sender.Spot = new Vector3(1, 2, 3);
        sender.Role = NetworkPeerType.Client;
        var serialize = typeof(SychronizedNotifyComponent).GetMethod("OnSerializeNetworkView", BindingFlags.Instance | BindingFlags.NonPublic);
        var stream = new BitStream();

        serialize.Invoke(sender, new object[] { stream, default(NetworkMessageInfo) });
        stream.isWriting = false;
        serialize.Invoke(receiver, new object[] { stream, default(NetworkMessageInfo) });

        Assert.Equal((7, 1.5f, new Vector3(1, 2, 3), NetworkPeerType.Client), (receiver.Score, receiver.Speed, receiver.Spot, receiver.Role));
        Assert.Contains(EngineHost.Errors, e => e.Contains("Synchronized Attributes only work"));
    }

    [Fact]
    public void PooledObjectGroupHandsOutItsPreloadedCopiesThenGrowsAllActiveOrRunsOut()
    {
        // The prefab is registered under "Coin" before the group that loads it by that name is
        // built. Two copies are preloaded and the third request grows the pool to three clones. A
        // copy that was deactivated is handed out again and switched back on.
        EngineHost.Reset();
        var prefab = new GameObject("Coin");
        EngineHost.RegisterPrefab("Coin", prefab);
        var group = new PooledObjectGroup("Coin", 2);
        prefab.SetActive(false);

        var handedOut = new[] { group.GetPooledObject(), group.GetPooledObject(), group.GetPooledObject() };

        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "Coin(Clone)"));
        Assert.True(handedOut.All(x => x.activeSelf));
        handedOut[0].SetActive(false);
        Assert.Same(handedOut[0], group.GetPooledObject());
        Assert.True(handedOut[0].activeSelf);

        // With growth turned off, one preloaded copy plus one added copy allows two hand-outs, and
        // the third request returns null.
        var fixedGroup = new PooledObjectGroup("Coin", 1, false);
        fixedGroup.InstanciateAdditionalObjects(1);
        var taken = new[] { fixedGroup.GetPooledObject(), fixedGroup.GetPooledObject(), fixedGroup.GetPooledObject() };
        Assert.Equal(2, taken.Distinct().Count(x => x != null));
        Assert.Null(taken[2]);
    }

    [Fact]
    public void TextureEditerMarksTheShapeAndDrawsItsOutlineOnACopy()
    {
        // The source has one red pixel in the middle of a 5 by 5 texture. Both calls work on a
        // copy and leave the source unchanged.
        EngineHost.Reset();
        var source = new Texture2D(5, 5);
        source.SetPixel(2, 2, Color.red);

        var marked = TextureEditer.MarkNonTransparentPixels(0.5f, Color.green, source);
        // A width of 1 around the single pixel gives the 8 pixels of its 3 by 3 ring, such as (1,
        // 3). The centre stays red and the corner (4, 4) stays clear.
        var outlined = TextureEditer.DrawOutline(1, 0.5f, Color.blue, source);

        Assert.Equal(Color.red, source.GetPixel(2, 2));
        Assert.Equal(Color.green, marked.PreviewTexture.GetPixel(2, 2));
        Assert.Equal(1, marked.PreviewTexture.GetPixels().Count(c => c == Color.green));
        Assert.Equal(new Vector2(2, 2), marked.ShapeInformation.ShapeInformationRows.SelectMany(r => r.PixelInformations).Single(p => p.Visibile).Vector2);
        Assert.Equal(Color.red, outlined.PreviewTexture.GetPixel(2, 2));
        Assert.Equal(8, outlined.PreviewTexture.GetPixels().Count(c => c == Color.blue));
        Assert.Equal(Color.blue, outlined.PreviewTexture.GetPixel(1, 3));
        Assert.Equal(Color.clear, outlined.PreviewTexture.GetPixel(4, 4));
    }

    [Fact]
    public void UnityPathCombineJoinsWithASlashAndSkipsEmptyParts()
    {
        // An empty or null part is dropped instead of leaving a stray slash.
        EngineHost.Reset();
        Assert.Equal(new[] { "a/b", "b", "a" }, new[] { UnityPath.Combine("a", "b"), UnityPath.Combine("", "b"), UnityPath.Combine("a", null) });
    }
}
