/*
 * Edits a workflow role and its member users. The first request binds the role named by the Id
 * query value and lists its users a page at a time. Name uniqueness is checked on the server
 * before any save. Add and Delete read "|"-separated user ids from the Ids hidden field, merge
 * them into or remove them from the loaded role, save it, clear the field, and rebind the user
 * list. Save redirects to the role list, and SaveAdd stays on the page with a blank form.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Agile.Framework.Service;
using Agile.Framework.Utility;
using Agile.OA.Contract;
using Agile.OA.Entity;

namespace Agile.OA.Web.Admin
{
    /// <summary>
    /// 定义：编辑工作流角色
    /// </summary>
    public partial class EditWorkflowRole : Page
    {
        /// <summary>
        /// 页面载入
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The role is bound before the user list because RefreshUsers queries by Id.Value.
                RefreshWorkflowRole(Request.QueryString["Id"]);
                RefreshUsers();
            }
        }

        /// <summary>
        /// 名称服务器端验证
        /// </summary>
        /// <param name="source">来源控件</param>
        /// <param name="args">事件参数</param>
        protected void Name_ServerValidate(object source, ServerValidateEventArgs args)
        {
            // The name is valid only when HasWorkflowRole reports no match for this role id and
            // name, so a failed check blocks every IsValid-guarded action.
            args.IsValid = !ServiceContainer.GetService<IWorkflowRoleService>().HasWorkflowRole(Id.Value, Name.Text);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void Save_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                SaveWorkflowRole();
                // The redirect runs only after validation passes and the role is saved.
                Response.Redirect("ListWorkflowRole.aspx");
            }
        }

        /// <summary>
        /// 保存并添加
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void SaveAdd_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                SaveWorkflowRole();
                // A blank role is bound and the user list is rebound, so the form is ready for the
                // next role.
                RefreshWorkflowRole("");
                RefreshUsers();
            }
        }

        /// <summary>
        /// 页修改
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void Pager_PageIndexChanged(object sender, CommandEventArgs e)
        {
            // The index is stored first because RefreshUsers reads Pager.CurrentPageIndex for the
            // page to fetch.
            Pager.CurrentPageIndex = (int)e.CommandArgument;
            RefreshUsers();
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void Add_Click(object sender, EventArgs e)
        {
            if (IsValid && !string.IsNullOrEmpty(Ids.Value))
            {
                IWorkflowRoleService service = ServiceContainer.GetService<IWorkflowRoleService>();
                WorkflowRole role = service.GetWorkflowRole(Id.Value);
                // A role that has not been saved yet cannot be loaded, so no membership change is
                // stored. The ids are still cleared and the list is still refreshed.
                if (role != null)
                {
                    // For example, "u1|u2" merges users u1 and u2 into the role's user collection
                    // before the role is saved.
                    role.Users.Merge(Ids.Value.Split<string>(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries));
                    service.SaveWorkflowRole(role);
                }
                Ids.Value = "";
                RefreshUsers();
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void Delete_Click(object sender, EventArgs e)
        {
            if (IsValid && !string.IsNullOrEmpty(Ids.Value))
            {
                IWorkflowRoleService service = ServiceContainer.GetService<IWorkflowRoleService>();
                WorkflowRole role = service.GetWorkflowRole(Id.Value);
                if (role != null)
                {
                    // The same split id list is removed from the role's users, and the role is
                    // then saved.
                    role.Users.Remove(Ids.Value.Split<string>(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries));
                    service.SaveWorkflowRole(role);
                }
                Ids.Value = "";
                RefreshUsers();
            }
        }

        /// <summary>
        /// 刷新用户清单
        /// </summary>
        private void RefreshUsers()
        {
            int total;
            // Members are read through IDepartmentService by the role's id, one pager page at a
            // time, and the out total is given to the pager.
            Users.DataSource = ServiceContainer.GetService<IDepartmentService>().GetWorkflowRoleUsers(Id.Value, Pager.CurrentPageIndex, Pager.PageSize, out total);
            Users.DataBind();
            Pager.Count = total;
        }

        /// <summary>
        /// 刷新工作流角色资料
        /// </summary>
        /// <param name="id">标识</param>
        private void RefreshWorkflowRole(string id)
        {
            WorkflowRole workflowRole = null;
            if (!string.IsNullOrEmpty(id))
            {
                workflowRole = ServiceContainer.GetService<IWorkflowRoleService>().GetWorkflowRole(id);
            }
            BinderUtility.BindToControls<WorkflowRole, string>(this, workflowRole);
        }

        /// <summary>
        /// 保存工作流角色
        /// </summary>
        private void SaveWorkflowRole()
        {
            WorkflowRole workflowRole = new WorkflowRole();
            IWorkflowRoleService service = ServiceContainer.GetService<IWorkflowRoleService>();
            if (!string.IsNullOrEmpty(Id.Value))
            {
                // An existing role is loaded and updated in place. Otherwise the new WorkflowRole
                // above is bound and saved.
                workflowRole = service.GetWorkflowRole(Id.Value);
            }

            BinderUtility.BindToEntity<WorkflowRole, string>(this, workflowRole, "|");

            service.SaveWorkflowRole(workflowRole);
        }

    }
}
