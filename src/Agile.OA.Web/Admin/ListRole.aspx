<%@ Page Language="C#" MasterPageFile="~/Admin/Default.Master" Inherits="Agile.OA.Web.Admin.ListRole" Title="角色" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <p><a href="EditRole.aspx">添加角色</a></p>
    <asp:HiddenField ID="Ids" runat="server" />
    <asp:Button ID="Delete" runat="server" Text="删除勾选" OnClick="Delete_Click" OnClientClick="return collect('Ids');" />
    <asp:ListView ID="Roles" runat="server">
        <LayoutTemplate>
            <table border="1">
                <tr><th></th><th>名称</th><th>描述</th></tr>
                <tr id="itemPlaceholder" runat="server" />
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr><td><input type="checkbox" class="Ids" value="<%# Eval("Id") %>" /></td><td><a href="EditRole.aspx?Id=<%# Eval("Id") %>"><%# Eval("Name") %></a></td><td><%# Eval("Description") %></td></tr>
        </ItemTemplate>
    </asp:ListView>
    <agile:Pager ID="Pager" runat="server" OnPageIndexChanged="Pager_PageIndexChanged" PageSize="10" />
</asp:Content>
