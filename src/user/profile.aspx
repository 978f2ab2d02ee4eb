<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="GesWork.user.profile" Title="Perfil" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<ajaxToolkit:TabContainer ID="tabcont" runat="server">
<ajaxToolkit:TabPanel ID="tabUser" runat="server" HeaderText="Usuario"><ContentTemplate>
Usuario: <asp:LoginName ID="LoginName1" runat="server" />
<asp:ChangePassword ID="ChangePassword1" runat="server" ChangePasswordTitleText="Cambiar la clave" SuccessText="La clave se ha cambiado." />
</ContentTemplate></ajaxToolkit:TabPanel>
<ajaxToolkit:TabPanel ID="TabPanel2" runat="server" HeaderText="Nuevo usuario"><ContentTemplate>
<asp:CreateUserWizard ID="CreateUserWizard1" runat="server" RequireEmail="false" ContinueDestinationPageUrl="~/login.aspx" />
</ContentTemplate></ajaxToolkit:TabPanel>
</ajaxToolkit:TabContainer>
</asp:Content>
