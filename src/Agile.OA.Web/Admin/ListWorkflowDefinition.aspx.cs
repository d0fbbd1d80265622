/*
 * Lists every workflow definition in one unpaged list and deletes the definitions whose ids are
 * posted in the Ids hidden field. The list is bound on first load and rebound after each deletion.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Agile.Framework.Service;
using Agile.OA.Contract;
using Agile.Framework.Utility;

namespace Agile.OA.Web.Admin
{
    /// <summary>
    /// 列出所有的工作流定义信息。
    /// </summary>
    public class ListWorkflowDefinition : Page
    {
        protected Button Delete;
        protected ListView WorkflowDefinitions;
        protected HiddenField Ids;

        /// <summary>
        /// 初次载入时，列出所有的工作流定义信息。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                RefreshWorkflowDefinitions();
            }
        }

        protected void Delete_Click(object sender, EventArgs e)
        {
            // The service call is skipped when nothing is selected, and clearing Ids afterwards
            // stops the same ids from being posted with the next request.
            if (IsValid && !string.IsNullOrEmpty(Ids.Value))
            {
                IWorkflowService workflowService = ServiceContainer.GetService<IWorkflowService>();
                workflowService.RemoveWorkflowDefinitions(ConverterUtility.Split<string>(Ids.Value, new[]{"|"}, StringSplitOptions.RemoveEmptyEntries));
                Ids.Value = "";
                RefreshWorkflowDefinitions();
            }
        }

        private void RefreshWorkflowDefinitions()
        {
            // No pager is used here, so the whole set returned by GetWorkflowDefinitions is bound
            // at once.
            WorkflowDefinitions.DataSource = ServiceContainer.GetService<IWorkflowService>().GetWorkflowDefinitions();
            WorkflowDefinitions.DataBind();
        }
    }
}
