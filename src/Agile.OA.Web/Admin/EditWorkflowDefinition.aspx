<%@ Page Language="C#" MasterPageFile="~/Admin/Default.Master" Inherits="Agile.OA.Web.Admin.EditWorkflowDefinition" Title="工作流程定义" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <style>
        v\:oval, v\:roundrect { display: inline-block; border: 1px solid #333; padding: 8px 16px; margin: 8px; cursor: pointer; }
        v\:oval { border-radius: 50%; }
        v\:oval.Initial { border-width: 3px; }
        v\:oval.Completed { border-style: double; border-width: 4px; }
        v\:line { display: block; }
    </style>
    <script src="../Scripts/Designer.js"></script>
    <asp:HiddenField ID="Id" runat="server" />
    <p>名称：<asp:TextBox ID="Name" runat="server" /> 描述：<asp:TextBox ID="Description" runat="server" /> 模板：<asp:DropDownList ID="Template" runat="server" /></p>
    <p>
        <input type="button" value="起始任务" onclick="addTask('oval', 'Initial');" />
        <input type="button" value="任务" onclick="addTask('roundrect', '');" />
        <input type="button" value="完成任务" onclick="addTask('oval', 'Completed');" />
        <input type="button" value="连接到…" onclick="connect();" />
        <input type="button" value="属性" onclick="properties();" />
        <input type="button" value="保存" onclick="saveDefinition();" />
        <span id="Message"></span>
    </p>
    <div id="Diagram"></div>
</asp:Content>
