using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

// Runs the project's own start command on free loopback ports with a fresh database.
public class App : IDisposable
{
    readonly Process start;
    public readonly string Url;

    public App()
    {
        // A separate run folder per fixture gives each app its own database.
        string run = Path.Combine(Path.GetTempPath(), "geswork-test-" + Guid.NewGuid().ToString("N"));
        // FreePort releases the port before start binds it, so another process may take it in
        // between.
        int port = FreePort(), fcgi = FreePort();
        // Walks up from the test output folder to the one holding the start script; Path.Combine
        // throws once the root is passed without finding it.
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "start"))) root = Path.GetDirectoryName(root);
        start = Process.Start(new ProcessStartInfo("bash", $"start --port {port} --fastcgi-port {fcgi} --run {run}")
        { WorkingDirectory = root, RedirectStandardOutput = true });
        Url = $"http://127.0.0.1:{port}/";
        var http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        // Polls once a second until login.aspx answers with success; a request error is rethrown
        // only after four minutes or once start has exited.
        for (var until = DateTime.Now.AddMinutes(4); ; Thread.Sleep(1000))
        {
            try { if (http.GetAsync(Url + "login.aspx").Result.IsSuccessStatusCode) break; }
            catch (Exception) { if (DateTime.Now > until || start.HasExited) throw; }
        }
    }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public Browser Browser() => new Browser(Url);

    // A browser signed in as a new user, created on user/profile.aspx as a person does.
    public Browser SignedIn(string user = null, string password = "secreto1")
    {
        var b = Browser();
        b.Get("user/profile.aspx");
        // The user name defaults to a random one; StepNextButtonButton is the create-user button.
        b.Post(new() { ["UserName"] = user ?? "u" + Guid.NewGuid().ToString("N")[..10], ["Password"] = password, ["ConfirmPassword"] = password }, "StepNextButtonButton");
        return b;
    }

    /// <summary>
    /// Kill(true) ends the whole process tree, so processes started by the script stop too.
    /// </summary>
    public void Dispose() => start.Kill(true);
}

/// <summary>
/// One App is shared by every test class in the app collection, and xUnit runs those tests one at a
/// time.
/// </summary>
[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<App> { }

// Gets and posts Web Forms pages as a browser does: the form's fields, hidden ones included, and the cookies.
public class Browser
{
    readonly HttpClient http;
    public string Html = "";
    public Uri Page = new Uri("http://localhost/");

    public Browser(string url)
    {
        http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(url) };
    }

    public string Get(string url) => Send(http.GetAsync(url).Result);

    string Send(HttpResponseMessage r)
    {
        // Page holds the final address after any redirects, which later posts resolve against.
        Page = r.RequestMessage.RequestUri;
        return Html = r.Content.ReadAsStringAsync().Result;
    }

    static string Attr(string tag, string name)
    {
        var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    // The name of the form field whose name ends with $id (or is id).
    public string Name(string id)
    {
        var m = Regex.Match(Html, "name=\"([^\"]*\\$" + Regex.Escape(id) + "|" + Regex.Escape(id) + ")\"");
        return m.Success ? m.Groups[1].Value : throw new Exception("no field " + id + " in " + Page + Html);
    }

    public Dictionary<string, string> Fields()
    {
        var f = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, "<input[^>]*>", RegexOptions.IgnoreCase))
        {
            string tag = m.Value, name = Attr(tag, "name"), type = (Attr(tag, "type") ?? "text").ToLower();
            // Buttons are left out; Post adds only the clicked one.
            if (name == null || type is "submit" or "image" or "button") continue;
            // Unchecked boxes are not posted, and a checked one without a value posts "on", as
            // browsers do.
            if (type is "checkbox" or "radio" && !tag.Contains("checked")) continue;
            f[name] = Attr(tag, "value") ?? (type is "checkbox" or "radio" ? "on" : "");
        }
        foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            // The first selected option is posted, or else the first option.
            var o = Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"");
            if (!o.Success) o = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
            if (o.Success) f[m.Groups[1].Value] = WebUtility.HtmlDecode(o.Groups[1].Value);
        }
        foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
            f[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value).TrimStart('\n');
        return f;
    }

    // Posts the page's form with the given fields (keyed by control ID), as if the button or link with
    // ID (or link text) 'button' were clicked (a submit or image button, or a __doPostBack link); null for a plain post.
    public string Post(Dictionary<string, string> values = null, string button = null, string target = null)
    {
        var f = Fields();
        // Keys are control IDs mapped to full field names; Name throws when the page has no such
        // field.
        foreach (var v in values ?? new()) f[Name(v.Key)] = v.Value;
        if (button != null)
        {
            var tag = Regex.Match(Html, "<input[^>]*name=\"[^\"]*\\$" + button + "\"[^>]*>").Value;
            // Without an input of that ID, the target is a __doPostBack link ending in $button, or
            // one whose text is button; First throws if neither is found.
            if (tag.Length == 0)
                f["__EVENTTARGET"] = Regex.Match(Html, "__doPostBack\\(&#39;([^&]*\\$" + button + ")&#39;|__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">" + button + "<").Groups.Cast<Group>().Skip(1).First(g => g.Success).Value;
            else if (Attr(tag, "type") == "image") { f[Attr(tag, "name") + ".x"] = "1"; f[Attr(tag, "name") + ".y"] = "1"; }
            else f[Attr(tag, "name")] = Attr(tag, "value") ?? "";
        }
        if (target != null) f["__EVENTTARGET"] = Name(target);
        // A button or link with a PostBackUrl posts to that page, as the page's script does.
        var cross = button == null ? null : Regex.Match(Html, "\\$" + Regex.Escape(button) + "&quot;,&quot;&quot;,&quot;([^&]*)&quot;");
        // Without a PostBackUrl the form's action is resolved against the current page.
        var action = new Uri(Page, cross?.Success == true ? WebUtility.HtmlDecode(cross.Groups[1].Value) : Attr(Regex.Match(Html, "<form[^>]*>").Value, "action"));
        return Send(http.PostAsync(action, new FormUrlEncodedContent(f)).Result);
    }
}
