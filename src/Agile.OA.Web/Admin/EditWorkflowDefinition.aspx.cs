/*
 * Edits a workflow definition. On the first request the server fills the template dropdown and
 * binds the definition named by the Id query value. Loading the layout and saving are done by two
 * static WebMethods that client script calls directly. These methods take plain values and do not
 * use the page's controls.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;

using Agile.Framework.Service;
using Agile.Framework.Utility;
using Agile.OA.Contract;
using Agile.OA.Entity;
using System.IO;

namespace Agile.OA.Web.Admin
{
    /// <summary>
    /// 定义：编辑工作流定义
    /// </summary>
    public partial class EditWorkflowDefinition : Page
    {
        /// <summary>
        /// 页面载入
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Only the name, description and template fields are bound here. The layout is
                // fetched separately through GetWorkflowLayout.
                RefreshWorkflowDefinition(Request.QueryString["Id"]);
            }
        }

        /// <summary>
        /// 获取工作流布局
        /// </summary>
        /// <param name="id">工作流标识</param>
        /// <returns></returns>
        [WebMethod]
        public static string GetWorkflowLayout(string id)
        {
            // This is a static page method, so it has no page instance. It returns whatever layout
            // string the workflow service stores for the id.
            return ServiceContainer.GetService<IWorkflowService>().GetWorkflowLayout(id);
        }

        /// <summary>
        /// 刷新工作流定义
        /// </summary>
        /// <param name="id"></param>
        private void RefreshWorkflowDefinition(string id)
        {
            IWorkflowService service = ServiceContainer.GetService<IWorkflowService>();

            IList<string> templates = service.GetWorkflowTemplates();
            Template.Items.Clear();
            foreach (string template in templates)
            {
                // Each item shows the file name without its extension and keeps the full template
                // string as its value, so "Forms/Leave.aspx" is shown as "Leave".
                Template.Items.Add(new ListItem(Path.GetFileNameWithoutExtension(template), template));
            }
            // A blank first item is inserted, giving the template list an empty choice at the top.
            Template.Items.Insert(0, "");

            WorkflowInstance workflowInstance = null;
            if (!string.IsNullOrEmpty(id))
            {
                workflowInstance = service.GetWorkflowDefinition(id);
            }
            BinderUtility.BindToControls<WorkflowInstance, string>(this, workflowInstance);
        }

        /// <summary>
        /// 保存工作流定义
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="name">名称</param>
        /// <param name="description">描述</param>
        /// <param name="template">模板</param>
        /// <param name="diagram">结构图</param>
        [WebMethod]
        public static void SaveWorkflowDefinition(string id, string name, string description, string template, string diagram)
        {
            WorkflowInstance workflowInstance = new WorkflowInstance();
            // An empty id produces a new Guid string, so the same call both creates and updates.
            // The instance is built from the parameters and not loaded, so only these four fields
            // and the diagram are passed to the service.
            workflowInstance.Id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
            workflowInstance.Name = name;
            workflowInstance.Description = description;
            workflowInstance.Template = template;
            ServiceContainer.GetService<IWorkflowService>().SaveWorkflowDefinition(workflowInstance, diagram);
        }
    }
}
