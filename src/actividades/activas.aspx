<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Title="Actividades" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<a href="activInsert.aspx">Nueva actividad</a>
<asp:GridView ID="gvActividades" runat="server" DataSourceID="dsActividades" AutoGenerateColumns="false">
<Columns>
<asp:HyperLinkField DataTextField="Subject" DataNavigateUrlFields="ID" DataNavigateUrlFormatString="actividad.aspx?id={0}" HeaderText="Asunto" />
<asp:BoundField DataField="StartDate" DataFormatString="{0:dd/MM/yyyy}" HeaderText="Inicio" />
<asp:BoundField DataField="TypeName" HeaderText="Tipo" />
<asp:BoundField DataField="StateName" HeaderText="Estado" />
</Columns>
</asp:GridView>
<asp:SqlDataSource ID="dsActividades" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" CancelSelectOnNullParameter="false"
SelectCommand="SELECT a.ID, a.Subject, a.StartDate, t.Name AS TypeName, s.Name AS StateName FROM [Activity] a LEFT JOIN [ActivityType] t ON t.ID = a.ACC_Type LEFT JOIN [ActivityState] s ON s.ID = a.ACC_State WHERE (@tipo IS NULL OR a.ACC_Type = @tipo) AND (@fin IS NULL OR (@fin = 1 AND a.ACC_State = 2) OR (@fin = 0 AND (a.ACC_State IS NULL OR a.ACC_State &lt;&gt; 2))) ORDER BY a.StartDate DESC">
<SelectParameters>
<asp:QueryStringParameter Name="tipo" QueryStringField="tipo" Type="Int32" />
<asp:QueryStringParameter Name="fin" QueryStringField="fin" Type="Int32" />
</SelectParameters>
</asp:SqlDataSource>
</asp:Content>
