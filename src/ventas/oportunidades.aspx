<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Title="Oportunidades" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <a href="oportunidad.aspx">Nueva oportunidad</a>
    <asp:GridView ID="gvLista" runat="server" DataSourceID="dsLista" AutoGenerateColumns="false">
        <Columns>
            <asp:HyperLinkField DataTextField="Name" DataNavigateUrlFields="ID" DataNavigateUrlFormatString="oportunidad.aspx?id={0}" HeaderText="Nombre" />
        </Columns>
    </asp:GridView>
    <asp:SqlDataSource ID="dsLista" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [Opportunity] ORDER BY [Name]" />
</asp:Content>
