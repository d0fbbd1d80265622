<%@ Page Language="C#" MasterPageFile="~/Admin/Dialog.Master" Inherits="Agile.OA.Web.Admin.ChooseWorkflowProperty" Title="任务属性" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <p>名称：<asp:TextBox ID="Name" runat="server" /></p>
    <p>描述：<asp:TextBox ID="Description" runat="server" /></p>
    <h3>权限</h3>
    <asp:TreeView ID="Permissions" runat="server" />
    <h3>控件</h3>
    <asp:ListView ID="Controls" runat="server" OnItemDataBound="Controls_ItemDataBound">
        <LayoutTemplate>
            <table border="1">
                <tr><th>控件</th><th>描述</th><th>属性</th></tr>
                <tr id="itemPlaceholder" runat="server" />
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr class="Control" data-type="<%# Eval("Type") %>">
                <td><asp:Label ID="ControlName" runat="server" Text='<%# Eval("Name") %>' /></td>
                <td><%# Eval("Description") %></td>
                <td><asp:DropDownList ID="ControlAttribute" runat="server">
                    <asp:ListItem Value="" /><asp:ListItem>Read</asp:ListItem><asp:ListItem>Write</asp:ListItem><asp:ListItem>Hide</asp:ListItem>
                </asp:DropDownList></td>
            </tr>
        </ItemTemplate>
    </asp:ListView>
    <input type="button" value="确定" onclick="chosenProperties();" />
</asp:Content>
