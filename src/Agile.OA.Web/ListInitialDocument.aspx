<%@ Page Language="C#" MasterPageFile="~/Default.Master" Inherits="Agile.OA.Web.ListInitialDocument" Title="新建公文" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <asp:HiddenField ID="Id" runat="server" />
    <asp:ListView ID="Tasks" runat="server">
        <LayoutTemplate>
            <table border="1">
                <tr><th></th><th>工作流程</th><th>描述</th><th>起始任务</th></tr>
                <tr id="itemPlaceholder" runat="server" />
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr><td><input type="radio" name="Workflow" class="Id" value="<%# Eval("Instance.Id") %>" /></td><td><%# Eval("Instance.Name") %></td><td><%# Eval("Instance.Description") %></td><td><%# Eval("Name") %></td></tr>
        </ItemTemplate>
    </asp:ListView>
    <asp:Button ID="Draft" runat="server" Text="起草" OnClick="Draft_Click" OnClientClick="return collect('Id');" />
</asp:Content>
