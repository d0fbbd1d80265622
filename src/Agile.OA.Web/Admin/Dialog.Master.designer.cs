namespace Agile.OA.Web.Admin
{
    public partial class Dialog
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder Content;
    }
}
