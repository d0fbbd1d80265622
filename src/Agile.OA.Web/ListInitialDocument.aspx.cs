/*
 * Lists the workflow tasks the signed-in user can start. Draft starts a new workflow from the id
 * in the Id hidden field and opens EditDocument for the new instance. The current identity is cast
 * to the User entity to get the user id.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Agile.Framework.Service;
using Agile.Framework.Utility;
using Agile.OA.Contract;
using Agile.OA.Entity;

namespace Agile.OA.Web
{
    /// <summary>
    /// 定义：创建文档
    /// </summary>
    public partial class ListInitialDocument : Page
    {

        /// <summary>
        /// 页面载入
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string userId = (User.Identity as User).Id;
                // The list is bound only on the first request, so postbacks such as Draft do not
                // query it again.
                Tasks.DataSource = ServiceContainer.GetService<IWorkflowService>().GetWorkflowInitialTasks(userId);
                Tasks.DataBind();
            }
        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Draft_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                string userId = (User.Identity as User).Id;
                // StartWorkflow returns the new instance's Guid, which EditDocument reads from its
                // InstanceId query value.
                Guid instanceId = ServiceContainer.GetService<IWorkflowService>().StartWorkflow(Id.Value, userId);
                Response.Redirect(string.Format("EditDocument.aspx?InstanceId={0}", instanceId), true);
            }
        }

    }
}
