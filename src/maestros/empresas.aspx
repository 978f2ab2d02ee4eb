<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Title="Empresas" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <a href="empresa.aspx">Nueva empresa</a>
    <asp:GridView ID="gvLista" runat="server" DataSourceID="dsLista" AutoGenerateColumns="false">
        <Columns>
            <asp:HyperLinkField DataTextField="Name" DataNavigateUrlFields="ID" DataNavigateUrlFormatString="empresa.aspx?id={0}" HeaderText="Nombre" />
        </Columns>
    </asp:GridView>
    <asp:SqlDataSource ID="dsLista" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [Enterprise] ORDER BY [Name]" />
</asp:Content>
