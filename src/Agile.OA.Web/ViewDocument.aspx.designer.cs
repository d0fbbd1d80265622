namespace Agile.OA.Web
{
    public partial class ViewDocument
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Template;
    }
}
