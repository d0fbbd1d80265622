<%@ Page Language="C#" MasterPageFile="~/Admin/Default.Master" Inherits="Agile.OA.Web.Admin.Default" Title="系统管理" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <h2>系统管理</h2>
    <ul>
        <li><a href="EditDepartment.aspx">部门</a></li>
        <li><a href="ListUser.aspx">用户</a></li>
        <li><a href="ListRole.aspx">角色</a></li>
        <li><a href="ListWorkflowRole.aspx">工作流程角色</a></li>
        <li><a href="ListWorkflowDefinition.aspx">工作流程定义</a></li>
        <li><a href="ListMonitoringDocument.aspx">公文监控</a></li>
    </ul>
</asp:Content>
