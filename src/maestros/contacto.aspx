<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="GesWork.maestros.contacto" Title="Contacto" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<ajaxToolkit:TabContainer ID="tabcont" runat="server">
<ajaxToolkit:TabPanel ID="tabUser" runat="server" HeaderText="Contacto"><ContentTemplate>
<asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="ID">
<ItemTemplate>
Nombre: <asp:Label ID="NameLabel" runat="server" Text='<%# Eval("Name") %>' /><br />
Telefono: <asp:Label ID="PhoneLabel" runat="server" Text='<%# Eval("Phone") %>' /><br />
Email: <asp:Label ID="EmailLabel" runat="server" Text='<%# Eval("Email") %>' /><br />
<asp:LinkButton ID="EditButton" runat="server" CommandName="Edit" Text="Editar" />
</ItemTemplate>
<EditItemTemplate>
Nombre: <asp:TextBox ID="NameTextBox" runat="server" Text='<%# Bind("Name") %>' /><br />
Telefono: <asp:TextBox ID="PhoneTextBox" runat="server" Text='<%# Bind("Phone") %>' /><br />
Email: <asp:TextBox ID="EmailTextBox" runat="server" Text='<%# Bind("Email") %>' /><br />
<asp:LinkButton ID="UpdateButton" runat="server" CommandName="Update" Text="Guardar" />
<asp:LinkButton ID="UpdateCancelButton" runat="server" CommandName="Cancel" Text="Cancelar" />
</EditItemTemplate>
<InsertItemTemplate>
Nombre: <asp:TextBox ID="NameTextBox" runat="server" Text='<%# Bind("Name") %>' /><br />
Telefono: <asp:TextBox ID="PhoneTextBox" runat="server" Text='<%# Bind("Phone") %>' /><br />
Email: <asp:TextBox ID="EmailTextBox" runat="server" Text='<%# Bind("Email") %>' /><br />
<asp:LinkButton ID="InsertButton" runat="server" CommandName="Insert" Text="Guardar" />
</InsertItemTemplate>
</asp:FormView>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>"
SelectCommand="SELECT [ID], [Name], [Phone], [Email] FROM [Contact] WHERE [ID] = @ID"
InsertCommand="INSERT INTO [Contact] ([Name], [Phone], [Email]) VALUES (@Name, @Phone, @Email)"
UpdateCommand="UPDATE [Contact] SET [Name] = @Name, [Phone] = @Phone, [Email] = @Email WHERE [ID] = @ID">
<SelectParameters><asp:QueryStringParameter Name="ID" QueryStringField="id" Type="Int32" /></SelectParameters>
</asp:SqlDataSource>
</ContentTemplate></ajaxToolkit:TabPanel>
<ajaxToolkit:TabPanel ID="pnlAdress" runat="server" HeaderText="Direccion"><ContentTemplate>
<asp:FormView ID="fvAdress" runat="server" DataSourceID="dsAddress">
<ItemTemplate>
Calle: <asp:Label ID="StreetLabel" runat="server" Text='<%# Eval("Street") %>' /><br />
Ciudad: <asp:Label ID="CityLabel" runat="server" Text='<%# Eval("City") %>' /><br />
<asp:LinkButton ID="EditButton" runat="server" CommandName="Edit" Text="Editar" />
</ItemTemplate>
<EditItemTemplate>
Calle: <asp:TextBox ID="StreetTextBox" runat="server" Text='<%# Bind("Street") %>' /><br />
Ciudad: <asp:TextBox ID="CityTextBox" runat="server" Text='<%# Bind("City") %>' /><br />
<asp:LinkButton ID="UpdateButton" runat="server" CommandName="Update" Text="Guardar" />
<asp:LinkButton ID="UpdateCancelButton" runat="server" CommandName="Cancel" Text="Cancelar" />
</EditItemTemplate>
<InsertItemTemplate>
Calle: <asp:TextBox ID="StreetTextBox" runat="server" Text='<%# Bind("Street") %>' /><br />
Ciudad: <asp:TextBox ID="CityTextBox" runat="server" Text='<%# Bind("City") %>' /><br />
<asp:LinkButton ID="InsertButton" runat="server" CommandName="Insert" Text="Guardar" />
</InsertItemTemplate>
</asp:FormView>
<asp:ImageButton ID="btnNewAddres" runat="server" ImageUrl="~/images/add.png" AlternateText="Nueva direccion" OnClick="nuevaDireccion" />
<asp:SqlDataSource ID="dsAddress" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>"
SelectCommand="SELECT [ID], [Street], [City] FROM [Address] WHERE [OwnerType] = 0 AND [IdOwner] = @IdOwner"
InsertCommand="INSERT INTO [Address] ([OwnerType], [IdOwner], [Street], [City]) VALUES (0, @IdOwner, @Street, @City)"
UpdateCommand="UPDATE [Address] SET [Street] = @Street, [City] = @City WHERE [OwnerType] = 0 AND [IdOwner] = @IdOwner">
<SelectParameters><asp:QueryStringParameter Name="IdOwner" QueryStringField="id" Type="Int32" /></SelectParameters>
<InsertParameters><asp:QueryStringParameter Name="IdOwner" QueryStringField="id" Type="Int32" /></InsertParameters>
<UpdateParameters><asp:QueryStringParameter Name="IdOwner" QueryStringField="id" Type="Int32" /></UpdateParameters>
</asp:SqlDataSource>
</ContentTemplate></ajaxToolkit:TabPanel>
</ajaxToolkit:TabContainer>
</asp:Content>
