namespace Agile.OA.Web.Admin
{
    public partial class ChooseRole
    {
        protected global::System.Web.UI.WebControls.ListView Roles;

        protected global::Agile.Framework.Web.UI.Controls.Pager Pager;
    }
}
