// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient on a background task; a coroutine yielding a WWW
// resumes once it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine;

/// <summary>Form fields sent as application/x-www-form-urlencoded.</summary>
public class WWWForm
{
    private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

    public void AddField(string fieldName, string value) => this.fields.Add(new KeyValuePair<string, string>(fieldName, value));
    internal HttpContent Content() => new FormUrlEncodedContent(this.fields);
}

/// <summary>An HTTP GET (or POST with a form) running in the background.</summary>
public class WWW : CustomYieldInstruction, IDisposable
{
    private static readonly HttpClient Client = new HttpClient();
    private readonly CancellationTokenSource cancel = new CancellationTokenSource();
    private volatile bool done;
    private byte[] body = new byte[0];
    private string failure;

    public WWW(string url)
        : this(new HttpRequestMessage(HttpMethod.Get, url))
    {
    }

    public WWW(string url, WWWForm form)
        : this(new HttpRequestMessage(HttpMethod.Post, url) { Content = form.Content() })
    {
    }

    private WWW(HttpRequestMessage request)
    {
        Task.Run(async () =>
        {
            try
            {
                using (var response = await Client.SendAsync(request, this.cancel.Token))
                {
                    this.body = await response.Content.ReadAsByteArrayAsync();
                    if ((int)response.StatusCode >= 400)
                        this.failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                this.failure = e.Message;
            }
            finally
            {
                this.done = true;
            }
        });
    }


    /// <summary>Null on success; the failure or "status reason" otherwise.</summary>
    public string error => this.done ? this.failure : null;
    public byte[] bytes => this.done ? this.body : new byte[0];
    public string text => Encoding.UTF8.GetString(this.bytes);
    public override bool keepWaiting => !this.done;
    public void Dispose() => this.cancel.Cancel();
}
