namespace Agile.OA.Web
{
    public partial class EditDocument
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Template;

        protected global::System.Web.UI.WebControls.RadioButton Default;

        protected global::System.Web.UI.WebControls.DropDownList DefaultTasks;

        protected global::System.Web.UI.WebControls.RadioButton All;

        protected global::System.Web.UI.WebControls.DropDownList AllTasks;

        protected global::System.Web.UI.WebControls.Button Save;

        protected global::System.Web.UI.WebControls.Button Finish;
    }
}
