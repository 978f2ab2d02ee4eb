<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Title="Productos" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <a href="producto.aspx">Nuevo producto</a>
    <asp:GridView ID="gvLista" runat="server" DataSourceID="dsLista" AutoGenerateColumns="false">
        <Columns>
            <asp:HyperLinkField DataTextField="Name" DataNavigateUrlFields="ID" DataNavigateUrlFormatString="producto.aspx?id={0}" HeaderText="Nombre" />
        </Columns>
    </asp:GridView>
    <asp:SqlDataSource ID="dsLista" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [Product] ORDER BY [Name]" />
</asp:Content>
