// Stand-in for the old Facebook SDK for Unity (FB, FBResult and the delegates in the global
// namespace, Facebook.HttpMethod): a sign-in stand-in with a small in-memory Graph. POST /me/scores
// stores the user's score, GET /{AppId}/scores returns the stored scores with the users it knows,
// GET {id}/picture a blank placeholder picture of a user it knows or of the app (with redirect=0,
// its data.url), other paths answer an error. The invite dialog answers with the friends the
// host's user picked. With the phone's network off every call answers an error and a dialog closes
// unsent. Answers come back in the next frame, as over the network.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);

public enum OGActionType { }

public class FBResult
{
    internal FBResult(string text, string error = null, Texture2D texture = null)
    {
        Text = text;
        Error = error;
        Texture = texture;
    }

    public string Error { get; }
    public string Text { get; }
    public Texture2D Texture { get; }
}

public static class FB
{
    const string LocalUserId = "100001", LocalUserName = "You";
    static string userId;
    internal static Dictionary<string, string> users = new Dictionary<string, string> { { LocalUserId, LocalUserName } };
    internal static Dictionary<string, int> scores = new Dictionary<string, int>();
    internal static string[] pickedFriends;
    internal static List<string> posts = new List<string>();
    internal static int activations;

    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn => userId != null;
    public static string AppId => "700000000000007";
    public static string UserId => userId ?? "";

    internal static void AddFriend(string id, string name, int score)
    {
        users[id] = name;
        scores[id] = score;
    }

    /// <summary>
    /// Sets IsInitialized and calls onInitComplete at once. onHideUnity and authResponse are
    /// ignored, so the game is never asked to hide or show itself, as the SDK does around its
    /// dialogs.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        IsInitialized = true;
        onInitComplete?.Invoke();
    }

    public static void ActivateApp() => activations++;

    /// <summary>
    /// The scope is ignored: no permissions are asked for, and the one local user is signed in.
    /// </summary>
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        if (Unreachable(callback)) return;
        if (Engine.declineNextSignIn)
        {
            Engine.declineNextSignIn = false;
            Answer(callback, new FBResult("{\"cancelled\":true}", "Login cancelled"));
            return;
        }
        userId = LocalUserId;
        Answer(callback, new FBResult("{\"user_id\":\"" + userId + "\"}"));
    }

    public static void Logout() => userId = null;

    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        if (Unreachable(callback)) return;
        FBResult result;
        string[] path = query.Split('?')[0].Trim('/').Split('/');
        if (method == Facebook.HttpMethod.POST && query == "/me/scores" && IsLoggedIn && formData != null && int.TryParse(formData["score"], out int score))
        {
            scores[userId] = score;
            result = new FBResult("true");
        }
        else if (method == Facebook.HttpMethod.GET && query == "/" + AppId + "/scores")
        {
            var data = scores.Where(s => s.Key != LocalUserId || IsLoggedIn).OrderByDescending(s => s.Value)
                .Select(s => "{\"user\":{\"id\":\"" + s.Key + "\",\"name\":\"" + users[s.Key] + "\"},\"score\":" + s.Value + "}");
            result = new FBResult("{\"data\":[" + string.Join(",", data) + "]}");
        }
        else if (method == Facebook.HttpMethod.GET && path.Length == 2 && path[1] == "picture" && (path[0] == AppId || users.ContainsKey(path[0])))
        {
            result = query.Contains("redirect=0")
                ? new FBResult("{\"data\":{\"url\":\"https://graph.facebook.com/" + path[0] + "/picture\"}}")
                : new FBResult("", texture: new Texture2D(100, 100) { name = "picture_" + path[0] });
        }
        else result = new FBResult("{}", "Unsupported request: " + method + " " + query);
        Answer(callback, result);
    }

    /// <summary>
    /// The arguments message, actionType, objectId, to, data and title are ignored. The answer's
    /// recipients are the host's picks, not the to list.
    /// </summary>
    public static void AppRequest(string message, OGActionType? actionType, string objectId, string[] to, string data = "", string title = "", FacebookDelegate callback = null)
    {
        if (Unreachable(callback)) return;
        var picked = pickedFriends;
        pickedFriends = null;
        string text = picked == null || picked.Length == 0 ? "{\"cancelled\":true}"
            : "{\"request\":\"" + (posts.Count + 1) + "\",\"to\":[" + string.Join(",", picked.Select(f => "\"" + f + "\"")) + "]}";
        Answer(callback, new FBResult(text));
    }

    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "",
        string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
    {
        if (Unreachable(callback)) return;
        posts.Add(linkCaption);
        Engine.Out.WriteLine("Facebook post: " + linkName + " |" + linkCaption + " | " + link + " | " + picture);
        Answer(callback, new FBResult("{\"id\":\"post" + posts.Count + "\"}"));
    }

    static bool Unreachable(FacebookDelegate callback)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable) return false;
        Answer(callback, new FBResult("{}", "Network unreachable"));
        return true;
    }

    static void Answer(FacebookDelegate callback, FBResult result)
    {
        if (callback != null) Engine.Later(() => callback(result));
    }
}

namespace Facebook
{
    public enum HttpMethod { GET, POST }
}
