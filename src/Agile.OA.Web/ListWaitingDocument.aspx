<%@ Page Language="C#" MasterPageFile="~/Default.Master" Inherits="Agile.OA.Web.ListWaitingDocument" Title="待办公文" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <asp:ListView ID="Tasks" runat="server">
        <LayoutTemplate>
            <table border="1">
                <tr><th>公文</th><th>任务</th><th>开始时间</th><th></th></tr>
                <tr id="itemPlaceholder" runat="server" />
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr><td><a href="EditDocument.aspx?InstanceId=<%# Eval("Instance.Id") %>"><%# Eval("Instance.Name") %></a></td><td><%# Eval("Name") %></td><td><%# Eval("StartTime") %></td>
                <td><a href="ViewDocument.aspx?InstanceId=<%# Eval("Instance.Id") %>">查看</a> <a href="MonitorDocument.aspx?InstanceId=<%# Eval("Instance.Id") %>">历史</a></td></tr>
        </ItemTemplate>
    </asp:ListView>
</asp:Content>
