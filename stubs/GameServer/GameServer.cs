// Stand-in for the game's online server: answers the game's requests on 127.0.0.1 from the users and level results it keeps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using GameLibrary.LanvoFenCommunication;
using GameLibrary.LanvoFenCommunication.DataObjects;
using GameLibrary.Persistence;
using GameLibrary.Security;
using GameLibrary.WillGlowTheWisp;

/// <summary>
/// Serves searchuser, getallscores, getScoresOfFriends and updateuser; each reply is ClassSerializer XML encrypted
/// with StringCipher and the key the game decrypts it with.
/// </summary>
public class GameServer
{
    /// <summary>Key of the posted form field "User" (Player.UserEncrypted).</summary>
    public const string UserKey = "YOUR_SECRET_KEY";
    /// <summary>Key of the searchuser reply (FriendsViewModel).</summary>
    public const string SearchKey = "<DECRYPTION_KEY>";
    /// <summary>Key of the getallscores reply (HighscoreViewModel).</summary>
    public const string ScoresKey = "<cipher-key-placeholder>";
    /// <summary>Key of the getScoresOfFriends reply (SetCurrentGhostSession).</summary>
    public const string GhostKey = "YOUR_SECRET_KEY";

    private readonly HttpListener listener = new HttpListener();
    private readonly object gate = new object();

    /// <summary>Listens on 127.0.0.1 at the port (not started yet).</summary>
    public GameServer(int port)
    {
        this.Port = port;
        this.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public int Port { get; }

    /// <summary>The users known, by Name.</summary>
    public List<User> Users { get; } = new List<User>();

    /// <summary>The level results of all users and levels.</summary>
    public List<LevelInformation> Results { get; } = new List<LevelInformation>();

    /// <summary>Starts: dotnet run -- PORT [FILE or FOLDER]...; runs until Enter is pressed.</summary>
    public static void Main(string[] args)
    {
        var server = new GameServer(int.Parse(args[0]));
        foreach (var path in args.Skip(1))
        {
            foreach (var file in Directory.Exists(path) ? Directory.GetFiles(path, "*.xml").OrderBy(x => x).ToArray() : new[] { path })
            {
                server.Seed(File.ReadAllText(file));
            }
        }

        server.Start();
        Console.WriteLine("Serving " + server.Users.Count + " users and " + server.Results.Count + " results on 127.0.0.1:" + server.Port + "; Enter stops.");
        Console.ReadLine();
        server.Stop();
    }

    /// <summary>Adds the users of a UserCollection or the results of a LevelInformationCollection (XML).</summary>
    public void Seed(string xml)
    {
        if (xml.Contains("<UserCollection"))
        {
            this.Users.AddRange(ClassSerializer.Deserialize<UserCollection>(xml).UserNames);
        }
        else
        {
            this.Results.AddRange(ClassSerializer.Deserialize<LevelInformationCollection>(xml).LevelInformations);
        }
    }

    public void Start()
    {
        this.listener.Start();
        new Thread(this.Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        this.listener.Close();
    }

    private void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = this.listener.GetContext();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return;
            }

            try
            {
                string reply;
                lock (this.gate)
                {
                    reply = this.Answer(context.Request);
                }

                context.Response.StatusCode = reply == null ? 404 : 200;
                var bytes = Encoding.UTF8.GetBytes(reply ?? "Not found");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // A malformed request or a client that went away ends only that request.
                context.Response.Abort();
            }
        }
    }

    private string Answer(HttpListenerRequest request)
    {
        var segments = request.RawUrl.Split('?')[0].Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
        this.ReadPostedUser(request);
        switch (segments.FirstOrDefault())
        {
            case "searchuser" when segments.Length == 2:
                var found = this.Users.Where(x => Contains(x.Name, segments[1]) || Contains(x.DisplayNameYouTuber, segments[1]));
                return Encrypt(new UserCollection { UserNames = found.ToList() }, SearchKey);
            case "getallscores" when segments.Length == 6:
                var scores = this.Finished(segments[1])
                    .Where(x => !bool.Parse(segments[4]) || x.UserName.IsYoutuber)
                    .Where(x => segments[5] == "none" || x.UserName.Name == segments[5])
                    .Skip(int.Parse(segments[2])).Take(int.Parse(segments[3]));
                return Encrypt(Collection(scores), ScoresKey);
            case "getScoresOfFriends" when segments.Length == 2:
                var ghosts = this.Finished(segments[1]).Where(x => !string.IsNullOrEmpty(x.SerializedGhostInformation));
                return Encrypt(Collection(ghosts), GhostKey);
            case "updateuser" when segments.Length == 1:
                return "OK";
            default:
                return null;
        }
    }

    /// <summary>The finished results of the level, best time first.</summary>
    private IEnumerable<LevelInformation> Finished(string levelPath)
    {
        return this.Results.Where(x => x.Path == levelPath && x.Finished && x.BestTime > 0 && x.UserName != null).OrderBy(x => x.BestTime);
    }

    /// <summary>The posted user (form field "User") replaces the known user of that name, or is added.</summary>
    private void ReadPostedUser(HttpListenerRequest request)
    {
        if (!request.HasEntityBody)
        {
            return;
        }

        string body;
        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
        {
            body = reader.ReadToEnd();
        }

        var posted = HttpUtility.ParseQueryString(body)["User"];
        if (string.IsNullOrEmpty(posted))
        {
            return;
        }

        var user = ClassSerializer.Deserialize<User>(StringCipher.Decrypt(posted, UserKey));
        this.Users.RemoveAll(x => x.Name == user.Name);
        this.Users.Add(user);
    }

    private static LevelInformationCollection Collection(IEnumerable<LevelInformation> results)
    {
        var collection = new LevelInformationCollection();
        collection.LevelInformations.AddRange(results);
        return collection;
    }

    private static bool Contains(string text, string term)
    {
        return text != null && text.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    private static string Encrypt<T>(T value, string key)
    {
        return StringCipher.Encrypt(ClassSerializer.Serialize(value), key);
    }
}
