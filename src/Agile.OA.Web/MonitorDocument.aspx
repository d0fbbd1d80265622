<%@ Page Language="C#" MasterPageFile="~/Default.Master" Inherits="Agile.OA.Web.MonitorDocument" Title="公文历史" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <asp:ListView ID="Tasks" runat="server">
        <LayoutTemplate>
            <table border="1">
                <tr><th>任务</th><th>描述</th><th>类型</th><th>状态</th><th>处理人</th><th>开始时间</th><th>完成时间</th></tr>
                <tr id="itemPlaceholder" runat="server" />
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr><td><%# Eval("Name") %></td><td><%# Eval("Description") %></td><td><%# Eval("Type") %></td><td><%# Eval("Status") %></td><td><%# Eval("UserName") %></td><td><%# Eval("StartTime") %></td><td><%# Eval("FinishTime") %></td></tr>
        </ItemTemplate>
    </asp:ListView>
</asp:Content>
