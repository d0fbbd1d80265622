namespace Agile.OA.Web.Admin
{
    public partial class EditUser
    {
        protected global::System.Web.UI.WebControls.HiddenField Id;

        protected global::System.Web.UI.WebControls.TextBox Name;

        protected global::System.Web.UI.WebControls.TextBox Nickname;

        protected global::System.Web.UI.WebControls.CustomValidator NicknameValidator;

        protected global::System.Web.UI.WebControls.TextBox Description;

        protected global::System.Web.UI.WebControls.TextBox Password;

        protected global::System.Web.UI.WebControls.DropDownList Sex;

        protected global::System.Web.UI.WebControls.TextBox Email;

        protected global::System.Web.UI.WebControls.TextBox Duty;

        protected global::System.Web.UI.WebControls.TextBox Sequence;

        protected global::System.Web.UI.WebControls.DropDownList Department;

        protected global::System.Web.UI.WebControls.Button Save;

        protected global::System.Web.UI.WebControls.Button SaveAdd;

        protected global::System.Web.UI.WebControls.Button AddRole;

        protected global::System.Web.UI.WebControls.Button DeleteRole;

        protected global::System.Web.UI.WebControls.ListView Roles;

        protected global::System.Web.UI.WebControls.HiddenField RoleIds;

        protected global::Agile.Framework.Web.UI.Controls.Pager RolePager;

        protected global::System.Web.UI.WebControls.Button AddWorkflowRole;

        protected global::System.Web.UI.WebControls.Button DeleteWorkflowRole;

        protected global::System.Web.UI.WebControls.ListView WorkflowRoles;

        protected global::System.Web.UI.WebControls.HiddenField WorkflowRoleIds;

        protected global::Agile.Framework.Web.UI.Controls.Pager WorkflowRolePager;
    }
}
