<%@ Page Language="C#" MasterPageFile="~/Admin/Dialog.Master" Inherits="Agile.OA.Web.Admin.ChooseRole" Title="选择角色" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <asp:HiddenField ID="Ids" runat="server" />
    <input type="button" value="确定" onclick="chosen();" />
    <asp:ListView ID="Roles" runat="server">
        <LayoutTemplate>
            <table border="1">
                <tr><th></th><th>名称</th><th>描述</th></tr>
                <tr id="itemPlaceholder" runat="server" />
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr><td><input type="checkbox" class="Ids" value="<%# Eval("Id") %>" /></td><td><%# Eval("Name") %></td><td><%# Eval("Description") %></td></tr>
        </ItemTemplate>
    </asp:ListView>
    <agile:Pager ID="Pager" runat="server" OnPageIndexChanged="Pager_PageIndexChanged" PageSize="10" />
</asp:Content>
