<%@ Page Language="C#" MasterPageFile="~/Blank.master" Inherits="Agile.OA.Web.Login" Title="登录" %>
<asp:Content ContentPlaceHolderID="Layout" runat="server">
    <h1>Agile OA 登录</h1>
    <p>用户名：<asp:TextBox ID="Nickname" runat="server" /></p>
    <p>密码：<asp:TextBox ID="Password" runat="server" TextMode="Password" /></p>
    <p><asp:CustomValidator ID="PasswordValidator" runat="server" OnServerValidate="Password_ServerValidate" ErrorMessage="用户名或密码错误。" Display="Dynamic" /></p>
    <p><asp:CheckBox ID="RememberMe" runat="server" Text="记住我" /></p>
    <p><asp:Button ID="Logon" runat="server" Text="登录" OnClick="Logon_Click" /></p>
</asp:Content>
