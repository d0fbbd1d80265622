namespace Agile.OA.Web.Admin
{
    public partial class EditWorkflowDefinition
    {
        protected global::System.Web.UI.WebControls.HiddenField Id;

        protected global::System.Web.UI.WebControls.TextBox Name;

        protected global::System.Web.UI.WebControls.TextBox Description;

        protected global::System.Web.UI.WebControls.DropDownList Template;
    }
}
