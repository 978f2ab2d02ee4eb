/*
 * Drives account sign-up, sign-in, password change and sign-out through the shared App fixture,
 * and judges each step by the rendered HTML: the LoginName1 label holding the user name, the
 * wizard markup, or the Spanish error and status texts. Each test adds six hex characters of a new
 * GUID to its user name, so repeated runs against one database never reuse a name.
 */
using Xunit;

[Collection("app")]
public class AccountTests(App app)
{
    /// <summary>
    /// Keys are control IDs, not full field names; Browser.Post turns each key into the page's
    /// field name ending in $ID.
    /// </summary>
    static Dictionary<string, string> Login(string user, string password) => new() { ["UserName"] = user, ["Password"] = password };

    [Fact]
    public void CreateUserSignsInAndRefusesDuplicateNameAndShortPassword()
    {
        string user = "ana" + Guid.NewGuid().ToString("N")[..6];
        var html = app.SignedIn(user).Get("login.aspx");
        Assert.Contains("LoginName1\">" + user + "<", html);
        // A fresh browser tries to sign up with the same name; it must not end up signed in as
        // that user.
        var other = app.SignedIn(user).Get("login.aspx");
        Assert.DoesNotContain("LoginName1\">" + user + "<", other);
        // A three-letter password leaves the CreateUserWizard on the page, and the user is not
        // signed in afterwards.
        var b = app.SignedIn("short" + Guid.NewGuid().ToString("N")[..6], "abc");
        Assert.Contains("CreateUserWizard1", b.Html);
        Assert.DoesNotContain("LoginName1\">short", b.Get("login.aspx"));
    }

    [Fact]
    public void SignInReturnsToThePageAskedForAndRefusesAWrongPassword()
    {
        string user = "luis" + Guid.NewGuid().ToString("N")[..6];
        app.SignedIn(user);
        var b = app.Browser();
        b.Get("maestros/productos.aspx");
        // An anonymous request for a protected page is redirected to login.aspx with ReturnUrl;
        // Page holds the URI after redirects.
        Assert.Contains("login.aspx?ReturnUrl=", b.Page.ToString());
        b.Post(Login(user, "otraclave"), "LoginButton");
        Assert.Contains("Usuario o clave incorrectos.", b.Html);
        b.Post(Login(user, "secreto1"), "LoginButton");
        Assert.EndsWith("maestros/productos.aspx", b.Page.AbsolutePath);
        Assert.Contains("LoginName1\">" + user + "<", b.Html);
    }

    [Fact]
    public void ChangePasswordThenSignOut()
    {
        string user = "eva" + Guid.NewGuid().ToString("N")[..6];
        var b = app.SignedIn(user);
        b.Get("user/profile.aspx");
        b.Post(new() { ["CurrentPassword"] = "secreto1", ["NewPassword"] = "nueva123", ["ConfirmNewPassword"] = "nueva123" }, "ChangePasswordPushButton");
        Assert.Contains("La clave se ha cambiado.", b.Html);
        b.Get("login.aspx");
        // Salir is matched by its link text, so Post sends that link's __doPostBack target.
        b.Post(null, "Salir");
        Assert.Contains("No has entrado.", b.Get("login.aspx"));
        // The old password must now fail, and only the new one signs in.
        b.Post(Login(user, "secreto1"), "LoginButton");
        Assert.Contains("Usuario o clave incorrectos.", b.Html);
        b.Post(Login(user, "nueva123"), "LoginButton");
        Assert.Contains("LoginName1\">" + user + "<", b.Get("login.aspx"));
    }
}
