/*
 * Binds, on the first request only, the workflow tasks waiting for the signed-in user, whose id
 * comes from casting the current identity to the User entity.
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
    /// 定义：待办文档清单
    /// </summary>
    public partial class ListWaitingDocument : Page
    {

        /// <summary>
        /// 页面载入
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string userId = (User.Identity as User).Id;
                Tasks.DataSource = ServiceContainer.GetService<IWorkflowService>().GetWorkflowWaitingTasks(userId);
                Tasks.DataBind();
            }
        }

    }
}
