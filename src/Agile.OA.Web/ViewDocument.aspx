<%@ Page Language="C#" MasterPageFile="~/Default.Master" Inherits="Agile.OA.Web.ViewDocument" Title="查看公文" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <iframe id="Template" runat="server" width="100%" height="400"></iframe>
</asp:Content>
