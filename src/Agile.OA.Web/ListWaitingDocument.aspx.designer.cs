namespace Agile.OA.Web
{
    public partial class ListWaitingDocument
    {
        protected global::System.Web.UI.WebControls.ListView Tasks;
    }
}
