<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="GesWork.maestros.producto" Title="Producto" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:FormView ID="FormView1" runat="server" DataSourceID="dsProductos" DataKeyNames="ID">
<ItemTemplate>
Nombre: <asp:Label ID="NameLabel" runat="server" Text='<%# Eval("Name") %>' /><br />
Descripcion: <asp:Label ID="DescriptionLabel" runat="server" Text='<%# Eval("Description") %>' /><br />
Precio: <asp:Label ID="PriceLabel" runat="server" Text='<%# Eval("Price") %>' /><br />
<asp:LinkButton ID="EditButton" runat="server" CommandName="Edit" Text="Editar" />
</ItemTemplate>
<EditItemTemplate>
Nombre: <asp:TextBox ID="NameTextBox" runat="server" Text='<%# Bind("Name") %>' /><br />
Descripcion: <asp:TextBox ID="DescriptionTextBox" runat="server" Text='<%# Bind("Description") %>' /><br />
Precio: <asp:TextBox ID="PriceTextBox" runat="server" Text='<%# Bind("Price") %>' /><br />
<asp:LinkButton ID="UpdateButton" runat="server" CommandName="Update" Text="Guardar" />
<asp:LinkButton ID="UpdateCancelButton" runat="server" CommandName="Cancel" Text="Cancelar" />
</EditItemTemplate>
<InsertItemTemplate>
Nombre: <asp:TextBox ID="NameTextBox" runat="server" Text='<%# Bind("Name") %>' /><br />
Descripcion: <asp:TextBox ID="DescriptionTextBox" runat="server" Text='<%# Bind("Description") %>' /><br />
Precio: <asp:TextBox ID="PriceTextBox" runat="server" Text='<%# Bind("Price") %>' /><br />
<asp:LinkButton ID="InsertButton" runat="server" CommandName="Insert" Text="Guardar" />
</InsertItemTemplate>
</asp:FormView>
<asp:SqlDataSource ID="dsProductos" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>"
SelectCommand="SELECT [ID], [Name], [Description], [Price] FROM [Product] WHERE [ID] = @ID"
InsertCommand="INSERT INTO [Product] ([Name], [Description], [Price]) VALUES (@Name, @Description, @Price)"
UpdateCommand="UPDATE [Product] SET [Name] = @Name, [Description] = @Description, [Price] = @Price WHERE [ID] = @ID">
<SelectParameters><asp:QueryStringParameter Name="ID" QueryStringField="id" Type="Int32" /></SelectParameters>
<InsertParameters><asp:Parameter Name="Name" /><asp:Parameter Name="Price" Type="Double" /></InsertParameters>
<UpdateParameters><asp:Parameter Name="Name" /><asp:Parameter Name="Price" Type="Double" /></UpdateParameters>
</asp:SqlDataSource>
</asp:Content>
