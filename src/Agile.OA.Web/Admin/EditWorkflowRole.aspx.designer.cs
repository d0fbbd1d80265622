namespace Agile.OA.Web.Admin
{
    public partial class EditWorkflowRole
    {
        protected global::System.Web.UI.WebControls.HiddenField Id;

        protected global::System.Web.UI.WebControls.TextBox Name;

        protected global::System.Web.UI.WebControls.CustomValidator NameValidator;

        protected global::System.Web.UI.WebControls.TextBox Description;

        protected global::System.Web.UI.WebControls.Button Save;

        protected global::System.Web.UI.WebControls.Button SaveAdd;

        protected global::System.Web.UI.WebControls.Button Add;

        protected global::System.Web.UI.WebControls.Button Delete;

        protected global::System.Web.UI.WebControls.ListView Users;

        protected global::System.Web.UI.WebControls.HiddenField Ids;

        protected global::Agile.Framework.Web.UI.Controls.Pager Pager;
    }
}
