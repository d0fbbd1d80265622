<%@ Page Language="C#" MasterPageFile="~/Default.Master" Inherits="Agile.OA.Web.Default" Title="首页" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <h2>Agile OA</h2>
    <ul>
        <li><a href="ListInitialDocument.aspx">新建公文</a></li>
        <li><a href="ListWaitingDocument.aspx">待办公文</a></li>
        <li><a href="Admin/Default.aspx">系统管理</a></li>
    </ul>
</asp:Content>
