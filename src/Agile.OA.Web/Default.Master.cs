using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Agile.OA.Entity;

namespace Agile.OA.Web
{
    /// <summary>
    /// 定义：网站基础布局
    /// </summary>
    public partial class _Default : MasterPage
    {
        /// <summary>
        /// 页面载入
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
