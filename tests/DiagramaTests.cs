/*
 * Builds a three-level activity tree and checks the diagram that DiagramContainer renders for it:
 * labels, icons and lines, the double-click dialog, a drag move, the reorder button and clearing.
 * Node posts __EVENTTARGET and __EVENTARGUMENT directly, the same pair the control's script sends
 * through __doPostBack.
 */
using System.Text.RegularExpressions;
using Xunit;

[Collection("app")]
public class DiagramaTests(App app)
{
    /// <summary>
    /// Gives "Xpx;top:Ypx" for the node's div, or an empty string when the node is absent.
    /// </summary>
    static string Place(Browser b, string id) =>
        Regex.Match(b.Html, "data-node=\"" + id + "\" style=\"position:absolute;left:(-?\\d+px;top:-?\\d+px)").Groups[1].Value;

    static string Node(Browser b, string id, string argument) =>
        b.Post(new() { ["__EVENTTARGET"] = "ctl00$ContentPlaceHolder1$DiagramContainer1", ["__EVENTARGUMENT"] = argument + id });

    [Fact]
    public void DiagramOfAnActivityTree()
    {
        var b = app.SignedIn();
        string tag = Guid.NewGuid().ToString("N")[..6], contact = ActividadesTests.Contact(b, "Olga " + tag);
        string root = ActividadesTests.Insert(b, "Reunión de equipo del año próximo " + tag, contact);
        string child = ActividadesTests.Insert(b, "Hijo " + tag, contact, root);
        string grandchild = ActividadesTests.Insert(b, "Nieto " + tag, contact, child);

        b.Get("actividades/diagrama.aspx");
        b.Post(new() { ["cmbPadres"] = root }, target: "cmbPadres");
        Assert.EndsWith("diagrama.aspx?id=" + root, b.Page.PathAndQuery);
        // The label drops accents, turns spaces into underscores and keeps 30 characters:
        // "Reunion_de_equipo_del_ano_prox".
        Assert.Contains(">Reunion_de_equipo_del_ano_prox</div>", b.Html);
        Assert.Contains(">Nieto_" + tag + "</div>", b.Html);
        Assert.Equal(3, Regex.Matches(b.Html, "src=\"../images/activityType2.png\"").Count);
        // One line per child-parent link: two for a chain of three.
        Assert.Equal(2, Regex.Matches(b.Html, "<line ").Count);

        Assert.Contains("<iframe src=\"actividadPupPop.aspx?id=" + child + "\"", Node(b, child, "dblclick:"));
        // The argument becomes "move:<id>:300:400", which the control splits at its last two
        // colons.
        Node(b, grandchild + ":300:400", "move:");
        b.Post(null, "r");
        Assert.Equal("300px;top:400px", Place(b, grandchild));

        b.Post(null, "btnReordenar");
        Assert.Contains("r.click();", b.Html);
        // Reordering lays the chain out left to right, 120px apart, starting at 0,0.
        Assert.Equal("0px;top:0px", Place(b, root));
        Assert.Equal("120px;top:0px", Place(b, child));
        Assert.Equal("240px;top:0px", Place(b, grandchild));

        b.Post(null, "btnBorrarTodos");
        // Clearing leaves no node divs.
        Assert.DoesNotContain("data-node=", b.Html);
    }
}
