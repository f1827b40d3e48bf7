using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Wraps a WWW request so a coroutine can wait on it several times before giving up.
/// </summary>
public class WWWExtended : IDisposable
{
    private readonly int maxTrials;

    private WWW www;

    public WWWExtended(int maxTrials, string url)
        : this(maxTrials, new WWW(url))
    {
    }

    public WWWExtended(int maxTrials, string url, WWWForm formData)
        : this(maxTrials, new WWW(url, formData))
    {
    }

    public WWWExtended(int maxTrials, WWW www)
    {
        this.maxTrials = maxTrials;
        this.WWW = www;
    }
    
    public IEnumerator Get()
    {
        // Each pass yields the same WWW object, so a retry waits on the request that already
        // finished rather than sending a new one. With maxTrials 0 nothing is awaited.
        for (var i = 0; i < maxTrials; i++)
        {
            yield return this.WWW;
            if (string.IsNullOrEmpty(this.WWW.error))
            {
                break;
            }
        }
    }

    /// <summary>
    /// True when error is null or empty; read it only after Get has finished.
    /// </summary>
    public bool Successful
    {
        get
        {
            return string.IsNullOrEmpty(this.WWW.error);
        }
    }

    public string Text
    {
        get
        {
            return this.WWW.TextEscaped();
        }
    }

    public string Error
    {
        get
        {
            return this.WWW.ErrorEscaped();
        }
    }

    public WWW WWW
    {
        get
        {
            return this.www;
        }

        set
        {
            this.www = value;
        }
    }

    /// <summary>
    /// Disposes the wrapped request, so the wrapper cannot be used after a using block ends.
    /// </summary>
    public void Dispose()
    {
        this.WWW.Dispose();
    }
}
