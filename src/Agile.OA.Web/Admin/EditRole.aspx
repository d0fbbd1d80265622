<%@ Page Language="C#" MasterPageFile="~/Admin/Default.Master" Inherits="Agile.OA.Web.Admin.EditRole" Title="角色" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <asp:HiddenField ID="Id" runat="server" />
    <p>名称：<asp:TextBox ID="Name" runat="server" />
        <asp:CustomValidator ID="NameValidator" runat="server" OnServerValidate="Name_ServerValidate" ErrorMessage="名称已存在。" Display="Dynamic" /></p>
    <p>描述：<asp:TextBox ID="Description" runat="server" /></p>
    <asp:Button ID="Save" runat="server" Text="保存" OnClick="Save_Click" />
    <asp:Button ID="SaveAdd" runat="server" Text="保存并添加" OnClick="SaveAdd_Click" />
    <h3>成员</h3>
    <input type="button" value="添加" onclick="choose('ChooseUser.aspx', 'Ids', 'Add');" />
    <asp:Button ID="Add" runat="server" Text="添加" OnClick="Add_Click" style="display:none" />
    <asp:Button ID="Delete" runat="server" Text="移除勾选" OnClick="Delete_Click" OnClientClick="return collect('Ids');" />
    <asp:HiddenField ID="Ids" runat="server" />
    <asp:ListView ID="Users" runat="server">
        <LayoutTemplate>
            <table border="1">
                <tr><th></th><th>用户名</th><th>姓名</th></tr>
                <tr id="itemPlaceholder" runat="server" />
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr><td><input type="checkbox" class="Ids" value="<%# Eval("Id") %>" /></td><td><%# Eval("Nickname") %></td><td><%# Eval("Name") %></td></tr>
        </ItemTemplate>
    </asp:ListView>
    <agile:Pager ID="Pager" runat="server" OnPageIndexChanged="Pager_PageIndexChanged" PageSize="10" />
</asp:Content>
