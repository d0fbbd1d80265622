namespace Agile.OA.Web
{
    public partial class Login
    {
        protected global::System.Web.UI.WebControls.TextBox Nickname;

        protected global::System.Web.UI.WebControls.TextBox Password;

        protected global::System.Web.UI.WebControls.CustomValidator PasswordValidator;

        protected global::System.Web.UI.WebControls.Button Logon;

        protected global::System.Web.UI.WebControls.CheckBox RememberMe;
    }
}
