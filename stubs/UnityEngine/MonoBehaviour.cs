// Stand-in for Unity's UnityEngine.MonoBehaviour: Unity messages found by name, Invoke and coroutines run by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>Base of the game's scripts.</summary>
public class MonoBehaviour : Behaviour
{
    private static readonly Dictionary<(Type, string, bool), MethodInfo> Methods = new Dictionary<(Type, string, bool), MethodInfo>();

    [NonSerialized] internal bool awoken;
    [NonSerialized] internal bool live;
    [NonSerialized] internal bool started;

    internal override void Refresh()
    {
        if (this.destroyed || this.gameObject == null)
            return;
        if (!this.awoken && this.gameObject.activeInHierarchy)
        {
            this.awoken = true;
            this.Send("Awake", null, false);
            if (this.destroyed)
                return;
        }

        bool active = this.gameObject.activeInHierarchy;
        bool shouldLive = this.awoken && active && this.enabled;
        if (shouldLive && !this.live)
        {
            this.live = true;
            this.Send("OnEnable", null, false);
        }
        else if (!shouldLive && this.live)
        {
            this.live = false;
            this.Send("OnDisable", null, false);
        }

        if (!active)
            this.StopAllCoroutines();
    }

    /// <summary>Finds the most derived declaration of a message, whatever its access modifier.</summary>
    internal static MethodInfo FindMethod(Type type, string name, bool hasArg)
    {
        var key = (type, name, hasArg);
        if (Methods.TryGetValue(key, out var found))
            return found;
        for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToList();
            found = candidates.FirstOrDefault(m => m.GetParameters().Length == (hasArg ? 1 : 0)) ?? candidates.FirstOrDefault();
        }

        Methods[key] = found;
        return found;
    }

    /// <summary>Calls a message if declared; exceptions are logged as Unity does. Returns whether it was found.</summary>
    internal bool Send(string name, object arg, bool hasArg)
    {
        var method = FindMethod(this.GetType(), name, hasArg);
        if (method == null)
            return false;
        try
        {
            var result = method.Invoke(this, method.GetParameters().Length == 1 ? new[] { arg } : null);
            // Any message whose method returns an IEnumerator is started as a coroutine here,
            // Awake and Update included; Unity starts only messages such as Start this way and
            // reports an error when Update or a similar message is written as a coroutine.
            if (result is IEnumerator routine && this.gameObject.activeInHierarchy)
                this.StartCoroutine(routine);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException ?? e);
        }
        catch (ArgumentException e)
        {
            Debug.LogException(e);
        }

        return true;
    }

    public void Invoke(string methodName, float time)
    {
        EngineHost.Invokes.Add(new EngineHost.InvokeEntry { Owner = this, Method = methodName, Due = EngineHost.Now + time, Rate = -1f });
    }

    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
        // A repeat rate of zero or below is accepted here; Unity rejects such a rate with an
        // exception.
        EngineHost.Invokes.Add(new EngineHost.InvokeEntry { Owner = this, Method = methodName, Due = EngineHost.Now + time, Rate = repeatRate });
    }

    public void CancelInvoke(string methodName) => EngineHost.Invokes.RemoveAll(i => i.Owner == (object)this && i.Method == methodName);

    /// <summary>Starts a coroutine; it runs at once up to its first yield.</summary>
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (routine == null)
            throw new NullReferenceException("routine is null");
        if (!this.gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + this.name + "' is inactive!");
            return null;
        }

        var coroutine = new Coroutine(this, routine);
        EngineHost.Coroutines.Add(coroutine);
        coroutine.Advance();
        return coroutine;
    }

    public void StopAllCoroutines()
    {
        foreach (var c in EngineHost.Coroutines.Where(c => c.Owner == (object)this).ToArray())
            c.Finish();
    }
}

/// <summary>Base of the objects a coroutine may yield.</summary>
public class YieldInstruction
{
}

/// <summary>Resumes at the end of the frame.</summary>
public sealed class WaitForEndOfFrame : YieldInstruction
{
}

/// <summary>A yield object that keeps the coroutine waiting while keepWaiting is true.</summary>
public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }

    public object Current => null;

    public bool MoveNext() => this.keepWaiting;

    public void Reset()
    {
    }
}

/// <summary>A running coroutine; yielding it waits until it has finished.</summary>
public sealed class Coroutine : YieldInstruction
{
    internal readonly MonoBehaviour Owner;
    internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
    internal bool Done;
    internal int AfterFrame = int.MinValue;
    internal bool EndOfFrame;
    internal Func<bool> Until;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        this.Owner = owner;
        this.Stack.Push(routine);
    }

    internal bool Ready
    {
        get { return !this.Done && !this.EndOfFrame && Time.frameCount > this.AfterFrame && (this.Until == null || this.Until()); }
    }

    /// <summary>Runs the routine up to its next wait.</summary>
    internal void Advance()
    {
        this.AfterFrame = int.MinValue;
        this.EndOfFrame = false;
        this.Until = null;
        while (!this.Done && this.Stack.Count > 0)
        {
            var top = this.Stack.Peek();
            bool more;
            try
            {
                more = top.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                this.Finish();
                return;
            }

            if (this.Done)
                return;
            if (!more)
            {
                this.Stack.Pop();
                continue;
            }

            switch (top.Current)
            {
                case IEnumerator nested:
                    this.Stack.Push(nested);
                    continue;
                case WaitForEndOfFrame _:
                    this.EndOfFrame = true;
                    return;
                case Coroutine other:
                    if (other.Done)
                        continue;
                    this.Until = () => other.Done;
                    return;
                case AsyncOperation operation:
                    if (operation.isDone)
                        continue;
                    this.Until = () => operation.isDone;
                    return;
            }

            this.AfterFrame = Time.frameCount;
            return;
        }

        this.Finish();
    }

    internal void Finish()
    {
        this.Done = true;
        EngineHost.Coroutines.Remove(this);
    }
}

/// <summary>Result of an asynchronous operation such as a scene load.</summary>
public class AsyncOperation : YieldInstruction
{
    public bool isDone { get; internal set; }
    public bool allowSceneActivation { get; set; } = true;
}
