<%@ Page Language="C#" MasterPageFile="~/Admin/Default.Master" Inherits="Agile.OA.Web.Admin.EditUser" Title="用户" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <asp:HiddenField ID="Id" runat="server" />
    <p>姓名：<asp:TextBox ID="Name" runat="server" /></p>
    <p>用户名：<asp:TextBox ID="Nickname" runat="server" />
        <asp:CustomValidator ID="NicknameValidator" runat="server" OnServerValidate="Nickname_ServerValidate" ErrorMessage="用户名已存在。" Display="Dynamic" /></p>
    <p>密码：<asp:TextBox ID="Password" runat="server" /></p>
    <p>性别：<asp:DropDownList ID="Sex" runat="server"><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:DropDownList></p>
    <p>邮件：<asp:TextBox ID="Email" runat="server" /></p>
    <p>职务：<asp:TextBox ID="Duty" runat="server" /></p>
    <p>顺序：<asp:TextBox ID="Sequence" runat="server" /></p>
    <p>部门：<asp:DropDownList ID="Department" runat="server" /></p>
    <p>描述：<asp:TextBox ID="Description" runat="server" /></p>
    <asp:Button ID="Save" runat="server" Text="保存" OnClick="Save_Click" />
    <asp:Button ID="SaveAdd" runat="server" Text="保存并添加" OnClick="SaveAdd_Click" />
    <h3>角色</h3>
    <input type="button" value="添加" onclick="choose('ChooseRole.aspx', 'RoleIds', 'AddRole');" />
    <asp:Button ID="AddRole" runat="server" Text="添加" OnClick="AddRole_Click" style="display:none" />
    <asp:Button ID="DeleteRole" runat="server" Text="移除勾选" OnClick="DeleteRole_Click" OnClientClick="return collect('RoleIds');" />
    <asp:HiddenField ID="RoleIds" runat="server" />
    <asp:ListView ID="Roles" runat="server">
        <LayoutTemplate>
            <table border="1">
                <tr><th></th><th>名称</th><th>描述</th></tr>
                <tr id="itemPlaceholder" runat="server" />
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr><td><input type="checkbox" class="RoleIds" value="<%# Eval("Id") %>" /></td><td><%# Eval("Name") %></td><td><%# Eval("Description") %></td></tr>
        </ItemTemplate>
    </asp:ListView>
    <agile:Pager ID="RolePager" runat="server" OnPageIndexChanged="RolePager_PageIndexChanged" PageSize="10" />
    <h3>工作流程角色</h3>
    <input type="button" value="添加" onclick="choose('ChooseWorkflowRole.aspx', 'WorkflowRoleIds', 'AddWorkflowRole');" />
    <asp:Button ID="AddWorkflowRole" runat="server" Text="添加" OnClick="AddWorkflowRole_Click" style="display:none" />
    <asp:Button ID="DeleteWorkflowRole" runat="server" Text="移除勾选" OnClick="DeleteWorkflowRole_Click" OnClientClick="return collect('WorkflowRoleIds');" />
    <asp:HiddenField ID="WorkflowRoleIds" runat="server" />
    <asp:ListView ID="WorkflowRoles" runat="server">
        <LayoutTemplate>
            <table border="1">
                <tr><th></th><th>名称</th><th>描述</th></tr>
                <tr id="itemPlaceholder" runat="server" />
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr><td><input type="checkbox" class="WorkflowRoleIds" value="<%# Eval("Id") %>" /></td><td><%# Eval("Name") %></td><td><%# Eval("Description") %></td></tr>
        </ItemTemplate>
    </asp:ListView>
    <agile:Pager ID="WorkflowRolePager" runat="server" OnPageIndexChanged="WorkflowRolePager_PageIndexChanged" PageSize="10" />
</asp:Content>
