<%@ Page Language="C#" MasterPageFile="~/Admin/Default.Master" Inherits="Agile.OA.Web.Admin.ListUser" Title="用户" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <p><a href="EditUser.aspx">添加用户</a></p>
    <asp:HiddenField ID="Ids" runat="server" />
    <asp:Button ID="Delete" runat="server" Text="删除勾选" OnClick="Delete_Click" OnClientClick="return collect('Ids');" />
    <asp:ListView ID="Users" runat="server">
        <LayoutTemplate>
            <table border="1">
                <tr><th></th><th>用户名</th><th>姓名</th><th>部门</th><th>职务</th><th>邮件</th></tr>
                <tr id="itemPlaceholder" runat="server" />
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr><td><input type="checkbox" class="Ids" value="<%# Eval("Id") %>" /></td><td><a href="EditUser.aspx?Id=<%# Eval("Id") %>"><%# Eval("Nickname") %></a></td><td><%# Eval("Name") %></td><td><%# Eval("Department.Name") %></td><td><%# Eval("Duty") %></td><td><%# Eval("Email") %></td></tr>
        </ItemTemplate>
    </asp:ListView>
    <agile:Pager ID="Pager" runat="server" OnPageIndexChanged="Pager_PageIndexChanged" PageSize="10" />
</asp:Content>
