<%@ Page Language="C#" MasterPageFile="~/Admin/Default.Master" Inherits="Agile.OA.Web.Admin.EditDepartment" Title="部门" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <table>
        <tr>
            <td valign="top">
                <asp:Button ID="Add" runat="server" Text="添加下级" OnClick="Add_Click" />
                <asp:Button ID="Delete" runat="server" Text="删除勾选" OnClick="Delete_Click" OnClientClick="return collectNodes('Departments', 'Ids');" />
                <asp:TreeView ID="Departments" runat="server" OnSelectedNodeChanged="Departments_SelectedNodeChanged" />
                <asp:HiddenField ID="Ids" runat="server" />
            </td>
            <td valign="top">
                <asp:HiddenField ID="Id" runat="server" />
                <p>名称：<asp:TextBox ID="Name" runat="server" /></p>
                <p>描述：<asp:TextBox ID="Description" runat="server" /></p>
                <p>级别：<asp:Label ID="Level" runat="server" /></p>
                <p>顺序：<asp:TextBox ID="Sequence" runat="server" /></p>
                <p>上级：<asp:DropDownList ID="Parent" runat="server" /></p>
                <asp:Button ID="Save" runat="server" Text="保存" OnClick="Save_Click" />
                <asp:Button ID="SaveAdd" runat="server" Text="保存并添加" OnClick="SaveAdd_Click" />
            </td>
        </tr>
    </table>
</asp:Content>
