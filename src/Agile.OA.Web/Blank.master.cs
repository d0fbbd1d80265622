/*
 * Code-behind for a master page exposing a header placeholder, a form and a layout placeholder;
 * its load handler does nothing.
 */
using System;

namespace Agile.OA.Web
{
    /// <summary>
    /// 簡單窗體的母板頁。其中窗體結構相當簡單，只需要定義標題和窗體內容。
    /// </summary>
    public class Blank : System.Web.UI.MasterPage
    {
        protected System.Web.UI.WebControls.ContentPlaceHolder Header;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.ContentPlaceHolder Layout;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
