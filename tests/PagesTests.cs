/*
 * Checks that login.aspx, fetched without signing in, renders the master page's menu links and the
 * sign-in form; Name throws when a field is missing.
 */
using Xunit;

[Collection("app")]
public class PagesTests(App app)
{
    [Fact]
    public void LoginRendersThroughTheMasterWithMenuAndSignInForm()
    {
        var b = app.Browser();
        var html = b.Get("login.aspx");
        Assert.Contains("lnkContact", html);
        Assert.Contains("maestros/contactos.aspx", html);
        Assert.Contains("actividades/diagrama.aspx", html);
        Assert.Contains("ventas/oportunidades.aspx", html);
        Assert.Contains(b.Name("UserName"), html);
        Assert.Contains(b.Name("LoginButton"), html);
    }
}
