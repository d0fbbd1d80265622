/*
 * Shows the tasks of one workflow instance named by the InstanceId query string, bound once on
 * first load.
 */
using System;
using System.Web.UI.WebControls;
using Agile.Framework.Service;
using Agile.OA.Contract;

namespace Agile.OA.Web
{
    /// <summary>
    /// 监控文档工作流的执行情况，显示文档所有被发送给哪些工作组或用户。
    /// </summary>
    public class MonitorDocument : System.Web.UI.Page
    {
        protected ListView Tasks;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Guid instanceId;
                // An absent or malformed InstanceId leaves instanceId as Guid.Empty, which is
                // still passed to GetWorkflowInstance; a null result leaves the list unbound.
                Guid.TryParse(Request.QueryString["InstanceId"], out instanceId);
                IWorkflowService workflowService = ServiceContainer.GetService<IWorkflowService>();
                var workflowInstance = workflowService.GetWorkflowInstance(instanceId);
                if (workflowInstance != null)
                {
                    Tasks.DataSource = workflowInstance.Tasks;
                    Tasks.DataBind();
                }
            }
        }
    }
}
