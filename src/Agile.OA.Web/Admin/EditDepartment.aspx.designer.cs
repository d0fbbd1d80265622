namespace Agile.OA.Web.Admin
{
    public partial class EditDepartment
    {
        protected global::System.Web.UI.WebControls.Button Add;

        protected global::System.Web.UI.WebControls.Button Delete;

        protected global::System.Web.UI.WebControls.TreeView Departments;

        protected global::System.Web.UI.WebControls.HiddenField Ids;

        protected global::System.Web.UI.WebControls.HiddenField Id;

        protected global::System.Web.UI.WebControls.TextBox Name;

        protected global::System.Web.UI.WebControls.TextBox Description;

        protected global::System.Web.UI.WebControls.Label Level;

        protected global::System.Web.UI.WebControls.TextBox Sequence;

        protected global::System.Web.UI.WebControls.DropDownList Parent;

        protected global::System.Web.UI.WebControls.Button Save;

        protected global::System.Web.UI.WebControls.Button SaveAdd;
    }
}
