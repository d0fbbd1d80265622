namespace Agile.OA.Web
{
    public partial class ListInitialDocument
    {
        protected global::System.Web.UI.WebControls.Button Draft;

        protected global::System.Web.UI.WebControls.ListView Tasks;

        protected global::System.Web.UI.WebControls.HiddenField Id;
    }
}
