<%@ Page Language="C#" MasterPageFile="~/Default.Master" Inherits="Agile.OA.Web.EditDocument" Title="处理公文" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <iframe id="Template" runat="server" width="100%" height="400"></iframe>
    <p>
        <asp:RadioButton ID="Default" runat="server" GroupName="Next" Text="下一任务" Checked="true" /> <asp:DropDownList ID="DefaultTasks" runat="server" />
        <asp:RadioButton ID="All" runat="server" GroupName="Next" Text="任意任务" /> <asp:DropDownList ID="AllTasks" runat="server" />
    </p>
    <asp:Button ID="Save" runat="server" Text="保存" OnClick="Save_Click" OnClientClick="return submitFrame(this);" />
    <asp:Button ID="Finish" runat="server" Text="完成" OnClick="Finish_Click" OnClientClick="return submitFrame(this);" />
</asp:Content>
