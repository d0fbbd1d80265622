using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Agile.OA.Web.Admin
{
    /// <summary>
    /// 定义：管理主菜单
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
