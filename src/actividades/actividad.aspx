<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="GesWork.maestros.actividad" Title="Actividad" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:FormView ID="FormView1" runat="server" DataSourceID="dsActividades" DataKeyNames="ID">
<ItemTemplate>
Asunto: <asp:Label ID="SubjectLabel" runat="server" Text='<%# Eval("Subject") %>' /><br />
Texto: <%# Eval("MSG_Text") %><br />
Inicio: <%# Eval("StartDate", "{0:dd/MM/yyyy}") %> Fin: <%# Eval("DueDate", "{0:dd/MM/yyyy}") %> Todo el dia: <%# Eval("AllDayEvent") %><br />
Tipo: <%# Eval("TypeName") %> Estado: <%# Eval("StateName") %> Prioridad: <%# Eval("PriorityName") %> Categorias: <%# Eval("ACC_Categories") %><br />
Relacionado con (<asp:Label ID="OwnerByTypeLabel" runat="server" Text='<%# Eval("OwnerByType") %>' />):
<asp:Label ID="IDToUserLabelOportunity" runat="server" Visible='<%# Equals(Eval("OwnerByType"), 0) %>' Text='<%# Eval("OpportunityName") %>' />
<asp:Label ID="IDToUserLabelEnterprise" runat="server" Visible='<%# Equals(Eval("OwnerByType"), 1) %>' Text='<%# Eval("EnterpriseName") %>' />
<asp:Label ID="IDToUserLabelContact" runat="server" Visible='<%# Equals(Eval("OwnerByType"), 2) %>' Text='<%# Eval("ContactName") %>' /><br />
Actividad padre: <asp:LinkButton ID="ACC_IDParentActivityLabel" runat="server" Text='<%# Eval("ACC_IDParentActivity") %>' OnClick="mostrarActividadPadre_Click" /><br />
<asp:LinkButton ID="EditButton" runat="server" Text="Editar" OnClick="EditButton_Click" />
<asp:LinkButton ID="DeleteButton" runat="server" Text="Borrar" OnClick="DeleteButton_Click" />
</ItemTemplate>
</asp:FormView>
<asp:SqlDataSource ID="dsActividades" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>"
SelectCommand="SELECT a.*, t.Name AS TypeName, s.Name AS StateName, p.Name AS PriorityName, o.Name AS OpportunityName, e.Name AS EnterpriseName, c.Name AS ContactName FROM [Activity] a LEFT JOIN [ActivityType] t ON t.ID = a.ACC_Type LEFT JOIN [ActivityState] s ON s.ID = a.ACC_State LEFT JOIN [ActivityPriority] p ON p.ID = a.ACC_IDPriority LEFT JOIN [Opportunity] o ON o.ID = a.IDToUser LEFT JOIN [Enterprise] e ON e.ID = a.IDToUser LEFT JOIN [Contact] c ON c.ID = a.IDToUser WHERE a.ID = @ID"
DeleteCommand="DELETE FROM [Activity] WHERE [ID] = @original_ID">
<SelectParameters><asp:QueryStringParameter Name="ID" QueryStringField="id" Type="Int32" /></SelectParameters>
<DeleteParameters><asp:Parameter Name="original_ID" Type="Int32" /></DeleteParameters>
</asp:SqlDataSource>
</asp:Content>
