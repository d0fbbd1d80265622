<%@ Page Language="C#" MasterPageFile="~/Admin/Default.Master" Inherits="Agile.OA.Web.ListMonitoringDocument" Title="公文监控" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <asp:HiddenField ID="Ids" runat="server" />
    <asp:Button ID="Suspend" runat="server" Text="挂起" OnClick="Suspend_Click" OnClientClick="return collect('Ids');" />
    <asp:Button ID="Resume" runat="server" Text="恢复" OnClick="Resume_Click" OnClientClick="return collect('Ids');" />
    <asp:Button ID="Terminate" runat="server" Text="终止" OnClick="Terminate_Click" OnClientClick="return collect('Ids');" />
    <asp:ListView ID="Instances" runat="server">
        <LayoutTemplate>
            <table border="1">
                <tr><th></th><th>名称</th><th>状态</th><th>开始时间</th></tr>
                <tr id="itemPlaceholder" runat="server" />
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr><td><input type="checkbox" class="Ids" value="<%# Eval("Id") %>" /></td><td><a href="../MonitorDocument.aspx?InstanceId=<%# Eval("Id") %>"><%# Eval("Name") %></a></td><td><%# Eval("Status") %></td><td><%# Eval("StartTime") %></td></tr>
        </ItemTemplate>
    </asp:ListView>
</asp:Content>
