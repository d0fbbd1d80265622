/*
 * Shows workflow roles one page at a time and deletes the ones selected through the Ids hidden
 * field. Paging and deletion both rebind through RefreshWorkflowRoles, which sets the pager's
 * total from the count the service returns.
 */
using System;
using System.Web.UI.WebControls;
using Agile.Framework.Service;
using Agile.Framework.Utility;
using Agile.OA.Contract;

namespace Agile.OA.Web.Admin
{
    /// <summary>
    /// 显示工作流相关的角色。
    /// </summary>
    public class ListWorkflowRole : System.Web.UI.Page
    {
        protected Button Delete;
        protected ListView WorkflowRoles;
        protected HiddenField Ids;
        protected Framework.Web.UI.Controls.Pager Pager;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                RefreshWorkflowRoles();
            }
        }

        protected void Pager_PageIndexChanged(object sender, CommandEventArgs e)
        {
            Pager.CurrentPageIndex = (int)e.CommandArgument;
            RefreshWorkflowRoles();
        }

        protected void Delete_Click(object sender, EventArgs e)
        {
            // IsValid also gates deletion, so any failing validator on the page blocks it; an
            // empty selection makes no service call.
            if (IsValid && !string.IsNullOrEmpty(Ids.Value))
            {
                IWorkflowRoleService workflowRoleService = ServiceContainer.GetService<IWorkflowRoleService>();
                workflowRoleService.RemoveWorkflowRoles(ConverterUtility.Split<string>(Ids.Value, new[]{"|"}, StringSplitOptions.RemoveEmptyEntries));
                Ids.Value = "";
                RefreshWorkflowRoles();
            }
        }

        private void RefreshWorkflowRoles()
        {
            int count;
            // The pager's current index and size pick the page, and count comes back as the total
            // used for the page links.
            WorkflowRoles.DataSource = ServiceContainer.GetService<IWorkflowRoleService>().GetWorkflowRoles(Pager.CurrentPageIndex, Pager.PageSize, out count);
            WorkflowRoles.DataBind();
            Pager.Count = count;
        }
    }
}
