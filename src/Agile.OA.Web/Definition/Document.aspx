<%@ Page Language="C#" Inherits="Agile.OA.Web.Template" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>公文</title>
</head>
<body>
    <form id="Document" runat="server">
        <p>标题：<asp:TextBox ID="Subject" runat="server" ToolTip="标题" /></p>
        <p>正文：<asp:TextBox ID="Body" runat="server" ToolTip="正文" TextMode="MultiLine" Rows="6" Columns="60" /></p>
        <p>审批意见：<asp:TextBox ID="Opinion" runat="server" ToolTip="审批意见" /></p>
    </form>
</body>
</html>
