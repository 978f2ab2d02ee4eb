<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="GesWork.maestros.insertar" Title="Nueva actividad" EnableEventValidation="false" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:UpdatePanel ID="updPanel" runat="server"><ContentTemplate>
<asp:Label ID="OwnerLabel" runat="server" Text="Relacionada con:" />
<asp:DropDownList ID="cmbOwnerByTypeIns" runat="server" AutoPostBack="true" OnSelectedIndexChanged="TipoRelacionInsert">
<asp:ListItem Value="0" Text="Oportunidad" /><asp:ListItem Value="1" Text="Empresa" /><asp:ListItem Value="2" Text="Contacto" />
</asp:DropDownList>
<asp:DropDownList ID="CmbIDToUserIns" runat="server" DataSourceID="dsOportunityIns" DataTextField="Name" DataValueField="ID" />
</ContentTemplate></asp:UpdatePanel>
Asunto: <asp:TextBox ID="SubjectTextBox" runat="server" /><br />
Texto: <asp:TextBox ID="MSG_TextTextBox" runat="server" TextMode="MultiLine" /><br />
Inicio: <asp:TextBox ID="StartDateTextBox" runat="server" /><ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="StartDateTextBox" Format="dd/MM/yyyy" />
Fin: <asp:TextBox ID="DueDateTextBox" runat="server" /><ajaxToolkit:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="DueDateTextBox" Format="dd/MM/yyyy" />
<asp:CheckBox ID="AllDayEventCheckBox" runat="server" Text="Todo el dia" /><br />
Tipo: <asp:DropDownList ID="cmbACC_TypeTextBox" runat="server" DataSourceID="dsTipo" DataTextField="Name" DataValueField="ID" />
Estado: <asp:DropDownList ID="cmbACC_StateTextBox" runat="server" DataSourceID="dsEstado" DataTextField="Name" DataValueField="ID" />
Prioridad: <asp:DropDownList ID="cmbACC_IDPriorityTextBox" runat="server" DataSourceID="dsPrioridad" DataTextField="Name" DataValueField="ID" /><br />
Categorias: <asp:TextBox ID="ACC_CategoriesTextBox" runat="server" /><br />
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
Actividad padre: <asp:TextBox ID="ACC_IDParentActivityTextBox" runat="server" />
<asp:ImageButton ID="lnkAddParent" runat="server" ImageUrl="~/images/add.png" AlternateText="Elegir padre" />
<asp:Panel ID="pnlActividades" runat="server">
<asp:Repeater ID="Repeater1" runat="server" DataSourceID="SqlDataSource1">
<ItemTemplate><asp:RadioButton ID="activ" runat="server" GroupName="padre" /><asp:Label ID="lblID" runat="server" Text='<%# Eval("ID") %>' /> <%# Eval("Subject") %><br /></ItemTemplate>
</asp:Repeater>
<asp:ImageButton ID="btnSelectActivity" runat="server" ImageUrl="~/images/ok.png" AlternateText="Aceptar" OnClick="btnSelectActivity_Click" />
<asp:ImageButton ID="CancelButton" runat="server" ImageUrl="~/images/cancel.png" AlternateText="Cancelar" />
</asp:Panel>
<ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="lnkAddParent" PopupControlID="pnlActividades" CancelControlID="CancelButton" />
</ContentTemplate></asp:UpdatePanel>
<asp:SqlDataSource ID="dsOportunityIns" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [Opportunity] ORDER BY [Name]" />
<asp:SqlDataSource ID="dsEnterpriseIns" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [Enterprise] ORDER BY [Name]" />
<asp:SqlDataSource ID="dsContactIns" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [Contact] ORDER BY [Name]" />
<asp:SqlDataSource ID="dsTipo" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [ActivityType] ORDER BY [ID]" />
<asp:SqlDataSource ID="dsEstado" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [ActivityState] ORDER BY [ID]" />
<asp:SqlDataSource ID="dsPrioridad" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [ActivityPriority] ORDER BY [ID]" />
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Subject] FROM [Activity] ORDER BY [ID]" />
<asp:SqlDataSource ID="dsActividades" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>"
InsertCommand="INSERT INTO [Activity] ([Owner], [OwnerByType], [IDToUser], [Subject], [MSG_Text], [StartDate], [DueDate], [ACC_Type], [ACC_State], [ACC_IDPriority], [ACC_Categories], [ACC_IDParentActivity], [AllDayEvent]) VALUES (@Owner, @OwnerByType, @IDToUser, @Subject, @MSG_Text, @StartDate, @DueDate, @ACC_Type, @ACC_State, @ACC_IDPriority, @ACC_Categories, @ACC_IDParentActivity, @AllDayEvent)">
<InsertParameters>
<asp:Parameter Name="Owner" /><asp:Parameter Name="OwnerByType" Type="Int32" /><asp:Parameter Name="IDToUser" Type="Int32" />
<asp:Parameter Name="Subject" /><asp:Parameter Name="MSG_Text" /><asp:Parameter Name="StartDate" Type="DateTime" /><asp:Parameter Name="DueDate" Type="DateTime" />
<asp:Parameter Name="ACC_Type" Type="Int32" /><asp:Parameter Name="ACC_State" Type="Int32" /><asp:Parameter Name="ACC_IDPriority" Type="Int32" />
<asp:Parameter Name="ACC_Categories" /><asp:Parameter Name="ACC_IDParentActivity" Type="Int32" /><asp:Parameter Name="AllDayEvent" Type="Boolean" />
</InsertParameters>
</asp:SqlDataSource>
<asp:ImageButton ID="InsertButton" runat="server" ImageUrl="~/images/ok.png" AlternateText="Guardar" OnClick="btnInsertar_Click" />
<asp:ImageButton ID="UpdateCancelButton" runat="server" ImageUrl="~/images/cancel.png" AlternateText="Cancelar" PostBackUrl="activas.aspx" />
</asp:Content>
