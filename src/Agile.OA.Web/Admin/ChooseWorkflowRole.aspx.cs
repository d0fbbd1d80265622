/*
 * Shows workflow roles one page at a time. The first request binds the current page, and each
 * pager click stores the new page index before RefreshWorkflowRoles binds again. The data comes
 * from IWorkflowRoleService, which returns one page plus the total row count that drives the
 * pager.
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
    /// 定义：选择工作流角色
    /// </summary>
    public partial class ChooseWorkflowRole : Page
    {
        /// <summary>
        /// 页面载入
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                RefreshWorkflowRoles();
            }
        }


        /// <summary>
        /// 页修改
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void Pager_PageIndexChanged(object sender, CommandEventArgs e)
        {
            // The new index must be set first, because RefreshWorkflowRoles reads CurrentPageIndex
            // to choose the page to fetch.
            Pager.CurrentPageIndex = (int)e.CommandArgument;
            RefreshWorkflowRoles();
        }

        /// <summary>
        /// 刷新工作流角色清单
        /// </summary>
        private void RefreshWorkflowRoles()
        {
            int total;
            WorkflowRoles.DataSource = ServiceContainer.GetService<IWorkflowRoleService>().GetWorkflowRoles(Pager.CurrentPageIndex, Pager.PageSize, out total);
            WorkflowRoles.DataBind();
            // The out total, not the bound page size, tells the pager how many records exist
            // overall.
            Pager.Count = total;
        }
    }
}
