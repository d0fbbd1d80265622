/*
 * Code-behind for the site's start page; its load handler is empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Agile.OA.Web
{
    /// <summary>
    /// 程序部署主页。
    /// </summary>
    public class Default : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {            
        }
    }
}
