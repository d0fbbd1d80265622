<%@ Page Language="C#" MasterPageFile="~/Admin/Default.Master" Inherits="Agile.OA.Web.Admin.ListWorkflowDefinition" Title="工作流程定义" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <p><a href="EditWorkflowDefinition.aspx">添加工作流程定义</a></p>
    <asp:HiddenField ID="Ids" runat="server" />
    <asp:Button ID="Delete" runat="server" Text="删除勾选" OnClick="Delete_Click" OnClientClick="return collect('Ids');" />
    <asp:ListView ID="WorkflowDefinitions" runat="server">
        <LayoutTemplate>
            <table border="1">
                <tr><th></th><th>名称</th><th>描述</th><th>模板</th><th>修改时间</th></tr>
                <tr id="itemPlaceholder" runat="server" />
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr><td><input type="checkbox" class="Ids" value="<%# Eval("Id") %>" /></td><td><a href="EditWorkflowDefinition.aspx?Id=<%# Eval("Id") %>"><%# Eval("Name") %></a></td><td><%# Eval("Description") %></td><td><%# Eval("Template") %></td><td><%# Eval("FinishTime") %></td></tr>
        </ItemTemplate>
    </asp:ListView>
</asp:Content>
