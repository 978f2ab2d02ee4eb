<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="GesWork.maestros.editar" Title="Editar actividad" EnableEventValidation="false" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Repeater ID="Repeater1" runat="server" DataSourceID="dsActividades">
<ItemTemplate>
Actividad <asp:Label ID="idLabel" runat="server" Text='<%# Eval("ID") %>' /><br />
Relacionada con: <asp:DropDownList ID="cmbOwnerByTypeIns" runat="server" AutoPostBack="true" OnSelectedIndexChanged="TipoRelacionInsert" SelectedValue='<%# Eval("OwnerByType") %>'>
<asp:ListItem Value="0" Text="Oportunidad" /><asp:ListItem Value="1" Text="Empresa" /><asp:ListItem Value="2" Text="Contacto" />
</asp:DropDownList>
<asp:Label ID="lblIDToUser" runat="server" Text='<%# Eval("IDToUser") %>' />
<asp:Label ID="txtRelacionado" runat="server" Text="Nuevo relacionado:" Visible="false" />
<asp:DropDownList ID="CmbIDToUserIns" runat="server" Visible="false" AutoPostBack="true" OnSelectedIndexChanged="cambioRelacion" DataTextField="Name" DataValueField="ID" AppendDataBoundItems="true"><asp:ListItem Value="" Text="" /></asp:DropDownList><br />
Asunto: <asp:TextBox ID="SubjectTextBox" runat="server" Text='<%# Eval("Subject") %>' /><br />
Texto: <asp:TextBox ID="MSG_TextTextBox" runat="server" TextMode="MultiLine" Text='<%# Eval("MSG_Text") %>' /><br />
Inicio: <asp:TextBox ID="StartDateTextBox" runat="server" Text='<%# Eval("StartDate", "{0:dd/MM/yyyy}") %>' />
Fin: <asp:TextBox ID="DueDateTextBox" runat="server" Text='<%# Eval("DueDate", "{0:dd/MM/yyyy}") %>' />
<asp:CheckBox ID="AllDayEventCheckBox" runat="server" Text="Todo el dia" Checked='<%# Equals(Eval("AllDayEvent"), true) %>' /><br />
Tipo: <asp:DropDownList ID="cmbACC_TypeTextBox" runat="server" DataSourceID="dsTipo" DataTextField="Name" DataValueField="ID" SelectedValue='<%# Eval("ACC_Type") %>' />
Estado: <asp:DropDownList ID="cmbACC_StateTextBox" runat="server" DataSourceID="dsEstado" DataTextField="Name" DataValueField="ID" SelectedValue='<%# Eval("ACC_State") %>' />
Prioridad: <asp:DropDownList ID="cmbACC_IDPriorityTextBox" runat="server" DataSourceID="dsPrioridad" DataTextField="Name" DataValueField="ID" SelectedValue='<%# Eval("ACC_IDPriority") %>' /><br />
Categorias: <asp:TextBox ID="ACC_CategoriesTextBox" runat="server" Text='<%# Eval("ACC_Categories") %>' /><br />
Actividad padre: <asp:TextBox ID="ACC_IDParentActivityTextBox" runat="server" Text='<%# Eval("ACC_IDParentActivity") %>' /><br />
<asp:Repeater ID="rptPupPop" runat="server" DataSourceID="SqlDataSource1">
<ItemTemplate><asp:RadioButton ID="activ" runat="server" GroupName="padre" /><asp:Label ID="lblID" runat="server" Text='<%# Eval("ID") %>' /> <%# Eval("Subject") %><br /></ItemTemplate>
</asp:Repeater>
<asp:ImageButton ID="btnSelectActivity" runat="server" ImageUrl="~/images/ok.png" AlternateText="Elegir padre" OnClick="btnSelectActivity_Click" />
</ItemTemplate>
</asp:Repeater>
<asp:SqlDataSource ID="dsOportunityIns" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [Opportunity] ORDER BY [Name]" />
<asp:SqlDataSource ID="dsEnterpriseIns" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [Enterprise] ORDER BY [Name]" />
<asp:SqlDataSource ID="dsContactIns" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [Contact] ORDER BY [Name]" />
<asp:SqlDataSource ID="dsTipo" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [ActivityType] ORDER BY [ID]" />
<asp:SqlDataSource ID="dsEstado" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [ActivityState] ORDER BY [ID]" />
<asp:SqlDataSource ID="dsPrioridad" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Name] FROM [ActivityPriority] ORDER BY [ID]" />
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Subject] FROM [Activity] ORDER BY [ID]" />
<asp:SqlDataSource ID="dsActividades" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>"
SelectCommand="SELECT * FROM [Activity] WHERE [ID] = @ID"
UpdateCommand="UPDATE [Activity] SET [Owner] = @Owner, [OwnerByType] = @OwnerByType, [IDToUser] = @IDToUser, [Subject] = @Subject, [MSG_Text] = @MSG_Text, [StartDate] = @StartDate, [DueDate] = @DueDate, [ACC_Type] = @ACC_Type, [ACC_State] = @ACC_State, [ACC_IDPriority] = @ACC_IDPriority, [ACC_Categories] = @ACC_Categories, [ACC_IDParentActivity] = @ACC_IDParentActivity, [AllDayEvent] = @AllDayEvent WHERE [ID] = @original_ID">
<SelectParameters><asp:Parameter Name="ID" Type="Int32" /></SelectParameters>
<UpdateParameters>
<asp:Parameter Name="Owner" /><asp:Parameter Name="OwnerByType" Type="Int32" /><asp:Parameter Name="IDToUser" Type="Int32" />
<asp:Parameter Name="Subject" /><asp:Parameter Name="MSG_Text" /><asp:Parameter Name="StartDate" Type="DateTime" /><asp:Parameter Name="DueDate" Type="DateTime" />
<asp:Parameter Name="ACC_Type" Type="Int32" /><asp:Parameter Name="ACC_State" Type="Int32" /><asp:Parameter Name="ACC_IDPriority" Type="Int32" />
<asp:Parameter Name="ACC_Categories" /><asp:Parameter Name="ACC_IDParentActivity" Type="Int32" /><asp:Parameter Name="AllDayEvent" Type="Boolean" />
<asp:Parameter Name="original_ID" Type="Int32" />
</UpdateParameters>
</asp:SqlDataSource>
<asp:ImageButton ID="UpdateButton" runat="server" ImageUrl="~/images/ok.png" AlternateText="Guardar" OnClick="btnEditar_Click" />
<asp:ImageButton ID="UpdateCancelButton" runat="server" ImageUrl="~/images/cancel.png" AlternateText="Cancelar" PostBackUrl="activas.aspx" />
</asp:Content>
