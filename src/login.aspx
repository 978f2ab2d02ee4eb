<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="GesWork.logeo" Title="Entrar" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:LoginView ID="LoginView1" runat="server">
        <AnonymousTemplate>
            <asp:Login ID="Login1" runat="server" TitleText="Entrar en GesWork" UserNameLabelText="Usuario:" PasswordLabelText="Clave:" LoginButtonText="Entrar" RememberMeText="Recordarme" FailureText="Usuario o clave incorrectos." CreateUserText="Crear usuario" CreateUserUrl="~/user/profile.aspx" />
        </AnonymousTemplate>
        <LoggedInTemplate>Has entrado como <asp:LoginName ID="LoginName1" runat="server" />.</LoggedInTemplate>
    </asp:LoginView>
</asp:Content>
