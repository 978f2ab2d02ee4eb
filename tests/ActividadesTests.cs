/*
 * Creates contacts and activities through the activity pages, then checks the parent link, the
 * locked parent field, editing, deleting and the list filters. Contact and Insert are public and
 * static so that DiagramaTests can reuse them to build activity trees. Both find the new row's ID
 * by matching its link text on a list page, so the names must be unique; a GUID tag keeps them so.
 */
using System.Text.RegularExpressions;
using Xunit;

[Collection("app")]
public class ActividadesTests(App app)
{
    public static string Contact(Browser b, string name)
    {
        b.Get("maestros/contacto.aspx");
        b.Post(new() { ["NameTextBox"] = name }, "InsertButton");
        // Returns the digits of the contactos.aspx link whose text is exactly the name, or an
        // empty string when no link matches.
        return Regex.Match(b.Get("maestros/contactos.aspx"), "\\?id=(\\d+)\">" + name + "<").Groups[1].Value;
    }

    // Inserts an activity related to the contact, as child of 'parent' chosen in the popup list; returns its ID.
    public static string Insert(Browser b, string subject, string contact, string parent = null, string type = "0")
    {
        b.Get("actividades/activInsert.aspx");
        if (parent != null)
        {
            // Finds the radio input with value "activ" whose following span shows the parent ID,
            // and marks it checked in Html itself, because Fields only sends radios whose tag
            // contains "checked".
            var radio = Regex.Match(b.Html, "<input[^>]*name=\"([^\"]*)\"[^>]*value=\"activ\"[^>]*/><span id=\"[^\"]*\">" + parent + "<");
            b.Html = b.Html.Replace(radio.Value, radio.Value.Replace("/>", "checked=\"checked\" />"));
            b.Post(null, "btnSelectActivity");
            // After the selection the parent field holds the ID followed by one space.
            Assert.Contains("value=\"" + parent + " \"", b.Html);
        }
        // Sets __EVENTTARGET to the owner-type list, as its change would post back, before the
        // insert fields are filled.
        b.Post(new() { ["cmbOwnerByTypeIns"] = "2" }, target: "cmbOwnerByTypeIns");
        // The start date is day/month/year; type defaults to "0".
        b.Post(new() { ["SubjectTextBox"] = subject, ["StartDateTextBox"] = "25/12/2026", ["CmbIDToUserIns"] = contact, ["cmbACC_TypeTextBox"] = type }, "InsertButton");
        Assert.EndsWith("actividades/activas.aspx", b.Page.AbsolutePath);
        // The insert lands on activas.aspx, whose link to the new activity gives its ID.
        return Regex.Match(b.Html, "actividad.aspx\\?id=(\\d+)\">" + subject + "<").Groups[1].Value;
    }

    [Fact]
    public void InsertChildViewToggleParentEditAndDelete()
    {
        var b = app.SignedIn();
        string tag = Guid.NewGuid().ToString("N")[..6], contact = Contact(b, "Rosa " + tag), other = Contact(b, "Juan " + tag);
        string root = Insert(b, "Reunion " + tag, contact), child = Insert(b, "Llamar " + tag, contact, root);
        var locked = b.Get("actividades/activInsert.aspx?padre=" + root);
        // Opening the insert page with ?padre= renders the parent field already filled with that
        // ID and disabled.
        Assert.Contains("value=\"" + root + "\" name=\"" + b.Name("ACC_IDParentActivityTextBox") + "\" disabled", locked);

        foreach (var page in new[] { "actividad.aspx", "actividadPupPop.aspx" })
        {
            var html = b.Get("actividades/" + page + "?id=" + child);
            Assert.Contains("Rosa " + tag, html);
            Assert.Contains(">" + root + "</a>", html);
            // Posting the parent label switches it to "(date) subject"; a second post switches it
            // back to the bare ID.
            Assert.Contains(">(25/12/2026) Reunion " + tag + "</a>", b.Post(null, "ACC_IDParentActivityLabel"));
            Assert.Contains(">" + root + "</a>", b.Post(null, "ACC_IDParentActivityLabel"));
        }
        // A fresh load of the detail page shows AccordionPane2 expanded.
        Assert.Contains("id=\"ctl00_AccordionPane2\" style=\"display:block\"", b.Get("actividades/actividad.aspx?id=" + child));

        b.Post(null, "EditButton");
        Assert.EndsWith("actividades/editar.aspx", b.Page.AbsolutePath);
        // The owner type is switched away and back, then the contact list is posted, each as its
        // own postback, before the update.
        b.Post(new() { ["cmbOwnerByTypeIns"] = "0" }, target: "cmbOwnerByTypeIns");
        b.Post(new() { ["cmbOwnerByTypeIns"] = "2" }, target: "cmbOwnerByTypeIns");
        b.Post(new() { ["CmbIDToUserIns"] = other }, target: "CmbIDToUserIns");
        b.Post(new() { ["SubjectTextBox"] = "Llamada " + tag }, "UpdateButton");
        var view = b.Get("actividades/actividad.aspx?id=" + child);
        Assert.Contains("Llamada " + tag, view);
        Assert.Contains("Juan " + tag, view);

        b.Post(null, "DeleteButton");
        Assert.EndsWith("actividades/activas.aspx", b.Page.AbsolutePath);
        Assert.DoesNotContain("Llamada " + tag, b.Html);
        // Deleting the child leaves its parent in the list.
        Assert.Contains("Reunion " + tag, b.Html);
    }

    [Fact]
    public void ListsFilterByTypeAndByFinished()
    {
        var b = app.SignedIn();
        string tag = Guid.NewGuid().ToString("N")[..6], contact = Contact(b, "Ines " + tag);
        Insert(b, "Mail " + tag, contact, type: "1");
        Insert(b, "Tarea " + tag, contact, type: "3");
        // tipo=1 lists only type-1 activities; fin=0 shows the unfinished task and fin=1 hides it.
        var mails = b.Get("actividades/activas.aspx?tipo=1");
        Assert.Contains("Mail " + tag, mails);
        Assert.DoesNotContain("Tarea " + tag, mails);
        Assert.Contains("Tarea " + tag, b.Get("actividades/activas.aspx?fin=0"));
        Assert.DoesNotContain("Tarea " + tag, b.Get("actividades/activas.aspx?fin=1"));
    }
}
