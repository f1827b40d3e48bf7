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

    /// <summary>
    /// Makes the request anew for a retry; null when only a finished WWW was handed in.
    /// </summary>
    private readonly Func<WWW> send;

    public WWWExtended(int maxTrials, string url)
        : this(maxTrials, new WWW(url))
    {
        this.send = () => new WWW(url);
    }

    public WWWExtended(int maxTrials, string url, WWWForm formData)
        : this(maxTrials, new WWW(url, formData))
    {
        this.send = () => new WWW(url, formData);
    }

    public WWWExtended(int maxTrials, WWW www)
    {
        this.maxTrials = maxTrials;
        this.WWW = www;
    }
    
    public IEnumerator Get()
    {
        // A failed request is sent again, up to maxTrials requests in all; a WWW handed in is only
        // awaited again. With maxTrials 0 nothing is awaited.
        for (var i = 0; i < maxTrials; i++)
        {
            if (i > 0 && this.send != null)
            {
                this.WWW.Dispose();
                this.WWW = this.send();
            }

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
