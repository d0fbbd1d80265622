/*
 * Shows permission roles one page at a time. The first request binds the first page, and each
 * pager click stores the new page index and binds again through RefreshRoles. RefreshRoles asks
 * IRoleService for that page and for the total count the pager needs.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Agile.Framework.Utility;
using Agile.Framework.Service;
using Agile.OA.Contract;

namespace Agile.OA.Web.Admin
{
    /// <summary>
    /// 定义：选择权限角色
    /// </summary>
    public partial class ChooseRole : Page
    {
        /// <summary>
        /// 页面载入
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                RefreshRoles();
            }
        }


        /// <summary>
        /// 页修改
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void Pager_PageIndexChanged(object sender, CommandEventArgs e)
        {
            // The command argument holds the requested page index as an int. It is stored before
            // the refresh because RefreshRoles reads it.
            Pager.CurrentPageIndex = (int)e.CommandArgument;
            RefreshRoles();
        }

        /// <summary>
        /// 刷新权限角色清单
        /// </summary>
        private void RefreshRoles()
        {
            int total;
            Roles.DataSource = ServiceContainer.GetService<IRoleService>().GetRoles(Pager.CurrentPageIndex, Pager.PageSize, out total);
            Roles.DataBind();
            // The total comes back through the out parameter and is given to the pager after
            // binding, so the pager can work out its page links.
            Pager.Count = total;
        }
    }
}
