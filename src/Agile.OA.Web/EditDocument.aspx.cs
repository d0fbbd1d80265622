/*
 * Edits the document attached to a workflow instance. The first request points the Template
 * element at the instance's form under Definition/ and fills two task lists: the next tasks and
 * all tasks. Save stores the field values held in session under "Controls". Finish stores them and
 * moves the workflow to the chosen task. Both take the instance id from the InstanceId query value
 * and the user id from the current identity.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Agile.Framework.Service;
using Agile.Framework.Entity;
using Agile.Framework.Utility;
using Agile.OA.Contract;
using Agile.OA.Entity;

namespace Agile.OA.Web
{
    /// <summary>
    /// 定义：调整文档
    /// </summary>
    public partial class EditDocument : Page
    {
        /// <summary>
        /// 页面载入
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {

                Guid instanceId;
                // If parsing fails, instanceId stays Guid.Empty, and the lookup below is made with
                // that value.
                Guid.TryParse(Request.QueryString["InstanceId"], out instanceId);
                IWorkflowService service = ServiceContainer.GetService<IWorkflowService>();
                WorkflowInstance instance = service.GetWorkflowInstance(instanceId);
                if (instance != null)
                {
                    // For example, template "Leave.aspx" gives src
                    // "Definition/Leave.aspx?InstanceId=" followed by the instance's Guid, so the
                    // form can find its own instance.
                    this.Template.Attributes.Add("src", string.Format("Definition/{0}?InstanceId={1}", instance.Template, instanceId));
                    this.DefaultTasks.DataSource = service.GetWorkflowNextTasks(instanceId);
                    this.DefaultTasks.DataTextField = "Name";
                    // Name is used as both text and value, because the selected value is passed as
                    // the task name to FinishWorkflow.
                    this.DefaultTasks.DataValueField = "Name";
                    this.DefaultTasks.DataBind();
                    this.AllTasks.DataSource = service.GetWorkflowTasks(instanceId);
                    this.AllTasks.DataTextField = "Name";
                    this.AllTasks.DataValueField = "Name";
                    this.AllTasks.DataBind();
                }
            }
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Save_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                // A missing InstanceId becomes Guid.Empty. Any other value is parsed by the Guid
                // constructor.
                Guid instanceId = new Guid(string.IsNullOrEmpty(Request.QueryString["InstanceId"]) ? Guid.Empty.ToString() : Request.QueryString["InstanceId"]);
                string userId = (User.Identity as User).Id;
                // The session entry is passed as a string dictionary, or as null when it is absent
                // or of another type. It is removed after the call so a later save does not reuse
                // the same values.
                ServiceContainer.GetService<IWorkflowService>().SaveWorkflow(instanceId, Session["Controls"] as IDictionary<string, string>, userId);
                Session.Remove("Controls");
            }
        }

        /// <summary>
        /// 完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Finish_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                Guid instanceId = new Guid(string.IsNullOrEmpty(Request.QueryString["InstanceId"]) ? Guid.Empty.ToString() : Request.QueryString["InstanceId"]);
                string userId = (User.Identity as User).Id;
                // The Default radio button chooses between the suggested next tasks and the full
                // task list.
                string taskName = Default.Checked ? DefaultTasks.SelectedValue : AllTasks.SelectedValue;
                ServiceContainer.GetService<IWorkflowService>().FinishWorkflow(instanceId, Session["Controls"] as IDictionary<string, string>, userId, taskName);
                Session.Remove("Controls");
                // After finishing, the user is sent to the waiting list, and the current response
                // is ended.
                Response.Redirect("ListWaitingDocument.aspx", true);
            }
        }

    }
}
