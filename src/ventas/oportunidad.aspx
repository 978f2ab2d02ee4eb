<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="GesWork.ventas.oportunidad" Title="Oportunidad" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:FormView ID="FormView1" runat="server" DataSourceID="dsOportunidad" DataKeyNames="ID">
<ItemTemplate>
Nombre: <asp:Label ID="NameLabel" runat="server" Text='<%# Eval("Name") %>' /><br />
Importe: <asp:Label ID="AmountLabel" runat="server" Text='<%# Eval("Amount") %>' /><br />
Valoracion: <asp:Label ID="RatingLabel" runat="server" Text='<%# asignarValoracion(Eval("Rating").ToString()) %>' /><br />
Estado: <asp:Label ID="StateLabel" runat="server" Text='<%# asignarEstado(Eval("State").ToString()) %>' /><br />
Metodo de estimacion: <asp:Label ID="EstimationMethodLabel" runat="server" Text='<%# asignarMetEst(Eval("EstimationMethod").ToString()) %>' /><br />
<asp:LinkButton ID="EditButton" runat="server" CommandName="Edit" Text="Editar" />
</ItemTemplate>
<EditItemTemplate>
Nombre: <asp:TextBox ID="NameTextBox" runat="server" Text='<%# Bind("Name") %>' /><br />
Importe: <asp:TextBox ID="AmountTextBox" runat="server" Text='<%# Bind("Amount") %>' /><br />
Valoracion: <asp:DropDownList ID="cmbRating" runat="server" SelectedValue='<%# Bind("Rating") %>'><asp:ListItem Value="0" Text="Fria" /><asp:ListItem Value="1" Text="Templada" /><asp:ListItem Value="2" Text="Caliente" /></asp:DropDownList><br />
Estado: <asp:DropDownList ID="cmbState" runat="server" SelectedValue='<%# Bind("State") %>'><asp:ListItem Value="0" Text="Abierta" /><asp:ListItem Value="1" Text="Ganada" /><asp:ListItem Value="2" Text="Perdida" /></asp:DropDownList><br />
Metodo de estimacion: <asp:DropDownList ID="cmbEstimationMethod" runat="server" SelectedValue='<%# Bind("EstimationMethod") %>'><asp:ListItem Value="0" Text="Automatica" /><asp:ListItem Value="1" Text="Manual" /></asp:DropDownList><br />
<asp:LinkButton ID="UpdateButton" runat="server" CommandName="Update" Text="Guardar" />
<asp:LinkButton ID="UpdateCancelButton" runat="server" CommandName="Cancel" Text="Cancelar" />
</EditItemTemplate>
<InsertItemTemplate>
Nombre: <asp:TextBox ID="NameTextBox" runat="server" Text='<%# Bind("Name") %>' /><br />
Importe: <asp:TextBox ID="AmountTextBox" runat="server" Text='<%# Bind("Amount") %>' /><br />
Valoracion: <asp:DropDownList ID="cmbRating" runat="server" SelectedValue='<%# Bind("Rating") %>'><asp:ListItem Value="0" Text="Fria" /><asp:ListItem Value="1" Text="Templada" /><asp:ListItem Value="2" Text="Caliente" /></asp:DropDownList><br />
Estado: <asp:DropDownList ID="cmbState" runat="server" SelectedValue='<%# Bind("State") %>'><asp:ListItem Value="0" Text="Abierta" /><asp:ListItem Value="1" Text="Ganada" /><asp:ListItem Value="2" Text="Perdida" /></asp:DropDownList><br />
Metodo de estimacion: <asp:DropDownList ID="cmbEstimationMethod" runat="server" SelectedValue='<%# Bind("EstimationMethod") %>'><asp:ListItem Value="0" Text="Automatica" /><asp:ListItem Value="1" Text="Manual" /></asp:DropDownList><br />
<asp:LinkButton ID="InsertButton" runat="server" CommandName="Insert" Text="Guardar" />
</InsertItemTemplate>
</asp:FormView>
<asp:SqlDataSource ID="dsOportunidad" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>"
SelectCommand="SELECT [ID], [Name], [Amount], [Rating], [State], [EstimationMethod] FROM [Opportunity] WHERE [ID] = @ID"
InsertCommand="INSERT INTO [Opportunity] ([Name], [Amount], [Rating], [State], [EstimationMethod]) VALUES (@Name, @Amount, @Rating, @State, @EstimationMethod)"
UpdateCommand="UPDATE [Opportunity] SET [Name] = @Name, [Amount] = @Amount, [Rating] = @Rating, [State] = @State, [EstimationMethod] = @EstimationMethod WHERE [ID] = @ID">
<SelectParameters><asp:QueryStringParameter Name="ID" QueryStringField="id" Type="Int32" /></SelectParameters>
<InsertParameters><asp:Parameter Name="Amount" Type="Double" /></InsertParameters>
<UpdateParameters><asp:Parameter Name="Amount" Type="Double" /></UpdateParameters>
</asp:SqlDataSource>
</asp:Content>
