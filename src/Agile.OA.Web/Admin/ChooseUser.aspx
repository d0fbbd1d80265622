<%@ Page Language="C#" MasterPageFile="~/Admin/Dialog.Master" Inherits="Agile.OA.Web.Admin.ChooseUser" Title="选择用户" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <asp:HiddenField ID="Ids" runat="server" />
    <input type="button" value="确定" onclick="chosen();" />
    <asp:ListView ID="Users" runat="server">
        <LayoutTemplate>
            <table border="1">
                <tr><th></th><th>用户名</th><th>姓名</th><th>部门</th></tr>
                <tr id="itemPlaceholder" runat="server" />
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr><td><input type="checkbox" class="Ids" value="<%# Eval("Id") %>" /></td><td><%# Eval("Nickname") %></td><td><%# Eval("Name") %></td><td><%# Eval("Department.Name") %></td></tr>
        </ItemTemplate>
    </asp:ListView>
    <agile:Pager ID="Pager" runat="server" OnPageIndexChanged="Pager_PageIndexChanged" PageSize="10" />
</asp:Content>
