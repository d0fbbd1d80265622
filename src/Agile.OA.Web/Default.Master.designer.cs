namespace Agile.OA.Web
{
    public partial class _Default
    {
        protected global::System.Web.UI.WebControls.Menu Menu;

        protected global::System.Web.UI.WebControls.SiteMapDataSource MenuDataSource;

        protected global::System.Web.UI.WebControls.SiteMapPath SiteMap;

        protected global::System.Web.UI.WebControls.LoginView Login;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder Content;
    }
}
