<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Title="Contactos" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <a href="contacto.aspx">Nuevo contacto</a>
    <asp:GridView ID="gvLista" runat="server" DataSourceID="dsLista" AutoGenerateColumns="false">
        <Columns>
            <asp:HyperLinkField DataTextField="Name" DataNavigateUrlFields="ID" DataNavigateUrlFormatString="contacto.aspx?id={0}" HeaderText="Nombre" />
        </Columns>
    </asp:GridView>
    <asp:SqlDataSource ID="dsLista" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [Contact] ORDER BY [Name]" />
</asp:Content>
