<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="GesWork.actividades.padres" Title="Diagrama" %>
<%@ Register TagPrefix="diag" Namespace="Heckel.EasyTools.Diagramming" Assembly="Heckel.EasyTools.Diagramming" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
Actividad: <asp:DropDownList ID="cmbPadres" runat="server" DataSourceID="dsElementos" DataTextField="Subject" DataValueField="ID" AutoPostBack="true" OnSelectedIndexChanged="cargarNodos" AppendDataBoundItems="true"><asp:ListItem Value="" Text="" /></asp:DropDownList>
<asp:SqlDataSource ID="dsElementos" runat="server" ConnectionString="<%$ ConnectionStrings:gesworkConnectionString %>" SelectCommand="SELECT [ID], [Subject] FROM [Activity] ORDER BY [ID]" />
<asp:Button ID="btnReordenar" runat="server" Text="Reordenar" OnClick="Reordenar" />
<asp:Button ID="btnBorrarTodos" runat="server" Text="Borrar todos" OnClick="BorrarTodos" />
<asp:Button ID="r" runat="server" ClientIDMode="Static" OnClick="FakeRefreshButton_Click" style="display:none" />
<diag:DiagramContainer ID="DiagramContainer1" runat="server" OnNodeDoubleClick="NodoDoubleClick" OnNodeRepositioned="NodoReposicionado" />
</asp:Content>
