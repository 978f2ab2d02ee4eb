/*
 * Creates, lists, opens and edits products, contacts, enterprises with their employees, and sales
 * opportunities through their pages, and adds addresses to contacts, enterprises and employees.
 * IdOf finds a new row's ID from its link on the list page. AddAddress checks that the new-address
 * button is gone once an address exists. Each name carries a GUID fragment so that it is unique in
 * the shared database.
 */
using System.Text.RegularExpressions;
using Xunit;

[Collection("app")]
public class MaestrosTests(App app)
{
    // The ID of the row named 'name' in a list page, from its link to the detail page.
    static string IdOf(Browser b, string list, string name) =>
        Regex.Match(b.Get(list), "\\?id=(\\d+)\"[^>]*>" + Regex.Escape(name) + "<").Groups[1].Value;

    [Fact]
    public void ProductCreateListOpenEdit()
    {
        var b = app.SignedIn();
        string name = "Silla " + Guid.NewGuid().ToString("N")[..6];
        b.Get("maestros/producto.aspx");
        // The price uses a decimal comma, and the detail page shows it back as "12,5".
        b.Post(new() { ["NameTextBox"] = name, ["PriceTextBox"] = "12,5" }, "InsertButton");
        string id = IdOf(b, "maestros/productos.aspx", name);
        Assert.NotEmpty(id);
        // The detail page opens with AccordionPane1 expanded.
        Assert.Contains("id=\"ctl00_AccordionPane1\" style=\"display:block\"", b.Get("maestros/producto.aspx?id=" + id));
        Assert.Contains("12,5", b.Html);
        b.Post(null, "EditButton");
        // Only NameTextBox is replaced; every other field is posted with the value the edit form
        // rendered.
        b.Post(new() { ["NameTextBox"] = name + " azul" }, "UpdateButton");
        Assert.Contains(name + " azul", b.Get("maestros/producto.aspx?id=" + id));
    }

    [Fact]
    public void ProductWithoutNameIsRefusedByTheDatabase()
    {
        var b = app.SignedIn();
        b.Get("maestros/producto.aspx");
        b.Post(new() { ["NameTextBox"] = "" }, "InsertButton");
        // An empty name reaches the database, and the response body starts with its NOT NULL error
        // text.
        Assert.StartsWith("Cannot insert the value NULL into column &#39;Name&#39;, table &#39;Product&#39;", b.Html);
    }

    // Adds an address through btnNewAddres on the page at 'url' and checks it shows and hides the button.
    static void AddAddress(Browser b, string url)
    {
        // The button must show while the record has no address.
        Assert.Contains("btnNewAddres", b.Get(url));
        b.Post(null, "btnNewAddres");
        b.Post(new() { ["StreetTextBox"] = "Calle Mayor 1", ["CityTextBox"] = "Madrid" }, "InsertButton");
        var html = b.Get(url);
        Assert.Contains("Calle Mayor 1", html);
        // Once an address exists, the page no longer offers the button.
        Assert.DoesNotContain("btnNewAddres", html);
    }

    [Fact]
    public void ContactCreateListOpenEditAndAddress()
    {
        var b = app.SignedIn();
        string name = "Marta " + Guid.NewGuid().ToString("N")[..6];
        b.Get("maestros/contacto.aspx");
        b.Post(new() { ["NameTextBox"] = name, ["EmailTextBox"] = "marta@example.com" }, "InsertButton");
        string id = IdOf(b, "maestros/contactos.aspx", name);
        Assert.Contains("marta@example.com", b.Get("maestros/contacto.aspx?id=" + id));
        b.Post(null, "EditButton");
        b.Post(new() { ["PhoneTextBox"] = "600111222" }, "UpdateButton");
        Assert.Contains("600111222", b.Get("maestros/contacto.aspx?id=" + id));
        AddAddress(b, "maestros/contacto.aspx?id=" + id);
    }

    [Fact]
    public void EnterpriseOwnedBySignedInUserWithAddressAndEmployees()
    {
        string user = "jefe" + Guid.NewGuid().ToString("N")[..6];
        var b = app.SignedIn(user);
        string name = "Acme " + Guid.NewGuid().ToString("N")[..6];
        b.Get("maestros/empresa.aspx");
        b.Post(new() { ["NameTextBox"] = name }, "InsertButton");
        string id = IdOf(b, "maestros/empresas.aspx", name);
        // A new enterprise shows the signed-in user's name as its owner.
        Assert.Contains(user, b.Get("maestros/empresa.aspx?id=" + id));
        b.Post(null, "EditButton");
        b.Post(new() { ["PhoneTextBox"] = "910000000" }, "UpdateButton");
        Assert.Contains("910000000", b.Get("maestros/empresa.aspx?id=" + id));
        AddAddress(b, "maestros/empresa.aspx?id=" + id);

        b.Post(null, "NewButton");
        // NewButton opens empleado.aspx with empresa=<id>, so the employee inserted next belongs
        // to this enterprise.
        Assert.Contains("empleado.aspx?empresa=" + id, b.Page.ToString());
        b.Post(new() { ["NameTextBox"] = "Pedro" }, "InsertButton");
        var html = b.Get("maestros/empresa.aspx?id=" + id);
        // The employee's ID comes from its link on the enterprise page.
        string employee = Regex.Match(html, "empleado.aspx\\?id=(\\d+)\">Pedro<").Groups[1].Value;
        Assert.NotEmpty(employee);
        b.Get("maestros/empleado.aspx?id=" + employee);
        b.Post(null, "EditButton");
        b.Post(new() { ["PhoneTextBox"] = "699" }, "UpdateButton");
        Assert.Contains("699", b.Get("maestros/empleado.aspx?id=" + employee));
        AddAddress(b, "maestros/empleado.aspx?id=" + employee);
    }

    [Fact]
    public void OpportunityShowsItsCodesAsWords()
    {
        var b = app.SignedIn();
        string name = "Venta " + Guid.NewGuid().ToString("N")[..6];
        b.Get("ventas/oportunidad.aspx");
        // Codes 2, 1 and 1 must show as Caliente, Ganada and Manual; state 2, set below, shows as
        // Perdida.
        b.Post(new() { ["NameTextBox"] = name, ["cmbRating"] = "2", ["cmbState"] = "1", ["cmbEstimationMethod"] = "1" }, "InsertButton");
        string id = IdOf(b, "ventas/oportunidades.aspx", name);
        var html = b.Get("ventas/oportunidad.aspx?id=" + id);
        Assert.Contains("Caliente", html);
        Assert.Contains("Ganada", html);
        Assert.Contains("Manual", html);
        // Opportunity pages expand AccordionPane3.
        Assert.Contains("id=\"ctl00_AccordionPane3\" style=\"display:block\"", html);
        b.Post(null, "EditButton");
        b.Post(new() { ["cmbState"] = "2" }, "UpdateButton");
        Assert.Contains("Perdida", b.Get("ventas/oportunidad.aspx?id=" + id));
    }
}
