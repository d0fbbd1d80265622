/*
 * Lists running workflow instances and lets an administrator suspend, resume or terminate the ones
 * selected. The selection reaches the server in the Ids hidden field as '|'-separated instance
 * ids. Each click handler parses every id as a Guid, makes one workflow-service call per id,
 * clears Ids and rebinds the list. After each bind the three action buttons are enabled only when
 * at least one instance is shown.
 */
using System;
using System.Web.UI.WebControls;
using Agile.Framework.Service;
using Agile.Framework.Utility;
using Agile.OA.Contract;

namespace Agile.OA.Web
{
    /// <summary>
    /// 列出所有的文档来监控流转情况。
    /// </summary>
    public class ListMonitoringDocument : System.Web.UI.Page
    {
        protected Button Suspend;
        protected Button Resume;
        protected Button Terminate;
        protected ListView Instances;
        protected HiddenField Ids;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                RefreshInstances();
            }
        }

        protected void Suspend_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                IWorkflowService workflowService = ServiceContainer.GetService<IWorkflowService>();
                foreach (string id in ConverterUtility.Split<string>(Ids.Value, new[]{"|"}, StringSplitOptions.RemoveEmptyEntries))
                {
                    // new Guid throws FormatException for an id that is not a valid Guid, which
                    // stops the loop and leaves earlier ids already suspended.
                    workflowService.SuspendWorkflow(new Guid(id));
                }
                // Clearing Ids keeps a later postback from acting on the same instances again.
                Ids.Value = "";
                RefreshInstances();
            }
        }

        protected void Resume_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                IWorkflowService workflowService = ServiceContainer.GetService<IWorkflowService>();
                foreach (string id in ConverterUtility.Split<string>(Ids.Value, new[]{"|"}, StringSplitOptions.RemoveEmptyEntries))
                {
                    workflowService.ResumeWorkflow(new Guid(id));
                }
                Ids.Value = "";
                RefreshInstances();
            }
        }

        protected void Terminate_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                IWorkflowService workflowService = ServiceContainer.GetService<IWorkflowService>();
                foreach (string id in ConverterUtility.Split<string>(Ids.Value, new[]{"|"}, StringSplitOptions.RemoveEmptyEntries))
                {
                    workflowService.TerminateWorkflow(new Guid(id));
                }
                Ids.Value = "";
                RefreshInstances();
            }
        }

        private void RefreshInstances()
        {
            Instances.DataSource = ServiceContainer.GetService<IWorkflowService>().GetWorkflowRunningInstances();
            Instances.DataBind();
            // With no rows there is nothing to act on, so all three buttons are disabled together.
            if (Instances.Items.Count > 0)
            {
                Suspend.Enabled = true;
                Resume.Enabled = true;
                Terminate.Enabled = true;
            }
            else
            {
                Suspend.Enabled = false;
                Resume.Enabled = false;
                Terminate.Enabled = false;
            }
        }
    }
}
