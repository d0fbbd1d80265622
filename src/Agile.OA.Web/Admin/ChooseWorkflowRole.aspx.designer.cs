namespace Agile.OA.Web.Admin
{
    public partial class ChooseWorkflowRole
    {
        protected global::System.Web.UI.WebControls.ListView WorkflowRoles;

        protected global::Agile.Framework.Web.UI.Controls.Pager Pager;
    }
}
