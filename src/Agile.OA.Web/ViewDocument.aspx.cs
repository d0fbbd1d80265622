/*
 * Shows a workflow instance's document read-only by pointing the Template element at the
 * instance's form under Definition/. An unparsable or missing InstanceId is looked up as
 * Guid.Empty, and when no instance is found the element is left without a src.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Agile.OA.Entity;
using Agile.OA.Contract;
using Agile.Framework.Service;

namespace Agile.OA.Web
{
    /// <summary>
    /// 定义：预览文档
    /// </summary>
    public partial class ViewDocument : Page
    {

        /// <summary>
        /// 页面载入
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Guid instanceId;
                Guid.TryParse(Request.QueryString["InstanceId"], out instanceId);
                IWorkflowService service = ServiceContainer.GetService<IWorkflowService>();
                WorkflowInstance instance = service.GetWorkflowInstance(instanceId);
                if (instance != null)
                {
                    // The form receives its instance id in the query string, as in EditDocument,
                    // but no task lists or buttons are set up here.
                    this.Template.Attributes.Add("src", string.Format("Definition/{0}?InstanceId={1}", instance.Template, instanceId));
                }
            }
        }

    }
}
