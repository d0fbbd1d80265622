namespace Agile.OA.Web.Admin
{
    public partial class ChooseWorkflowProperty
    {
        protected global::System.Web.UI.WebControls.TextBox Name;

        protected global::System.Web.UI.WebControls.TextBox Description;

        protected global::System.Web.UI.WebControls.TreeView Permissions;

        protected global::System.Web.UI.WebControls.ListView Controls;
    }
}
