/*
 * Edits a user and the user's memberships. The first request binds the user named by the Id query
 * value, fills the department dropdown, and lists the user's permission roles and workflow roles
 * in two separately paged lists. Add and delete buttons read "|"-separated ids from hidden fields,
 * merge them into or remove them from the loaded user's collection, save the user, clear the
 * field, and rebind that list. Saving binds the form onto a new or loaded User and sets the
 * department from the dropdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// 定义：编辑用户资料
    /// </summary>
    public partial class EditUser : Page
    {
        /// <summary>
        /// 页面载入
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // RefreshUser runs first. RefreshRoles and RefreshWorkflowRoles filter by
                // Id.Value, which it binds.
                RefreshUser(Request.QueryString["Id"]);
                RefreshRoles();
                RefreshWorkflowRoles();
            }
        }

        /// <summary>
        /// 昵称服务器端验证
        /// </summary>
        /// <param name="source">来源控件</param>
        /// <param name="args">事件参数</param>
        protected void Nickname_ServerValidate(object source, ServerValidateEventArgs args)
        {
            // The nickname is valid only when HasUser reports no match for this user id and
            // nickname. A failure makes IsValid false, which stops Save, SaveAdd and the role
            // buttons.
            args.IsValid = !ServiceContainer.GetService<IDepartmentService>().HasUser(Id.Value, Nickname.Text);
        }

        /// <summary>
        /// 保存用户
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void Save_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                SaveUser();
                // The redirect happens only after a successful save, so invalid input stays on the
                // page with its validator messages.
                Response.Redirect("ListUser.aspx");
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
                SaveUser();
                // The saved data is replaced by an empty form, and both role lists are rebound so
                // they match the cleared page.
                RefreshUser("");
                RefreshRoles();
                RefreshWorkflowRoles();
            }
        }

        /// <summary>
        /// 权限角色页面修改
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void RolePager_PageIndexChanged(object sender, CommandEventArgs e)
        {
            // The new index is stored before RefreshRoles, which reads RolePager.CurrentPageIndex
            // for its query.
            RolePager.CurrentPageIndex = (int)e.CommandArgument;
            RefreshRoles();
        }

        /// <summary>
        /// 添加权限角色
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void AddRole_Click(object sender, EventArgs e)
        {
            if (IsValid && !string.IsNullOrEmpty(RoleIds.Value))
            {
                IDepartmentService service = ServiceContainer.GetService<IDepartmentService>();
                User user = service.GetUser(Id.Value);
                // A user that has not yet been saved cannot be loaded, so nothing is stored. The
                // hidden ids are still cleared and the list is still refreshed.
                if (user != null)
                {
                    // RoleIds holds "|"-separated role ids with empty entries dropped. Merge folds
                    // them into the user's role collection before the user is saved.
                    user.Roles.Merge(RoleIds.Value.Split<string>(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries));
                    service.SaveUser(user);
                }
                RoleIds.Value = "";
                RefreshRoles();
            }
        }

        /// <summary>
        /// 删除权限角色
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void DeleteRole_Click(object sender, EventArgs e)
        {
            if (IsValid && !string.IsNullOrEmpty(RoleIds.Value))
            {
                IDepartmentService service = ServiceContainer.GetService<IDepartmentService>();
                User user = service.GetUser(Id.Value);
                if (user != null)
                {
                    // Remove takes the same split id list as AddRole_Click and is applied to the
                    // loaded user before saving.
                    user.Roles.Remove(RoleIds.Value.Split<string>(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries));
                    service.SaveUser(user);
                }
                RoleIds.Value = "";
                RefreshRoles();
            }
        }

        /// <summary>
        /// 工作流角色页数修改
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void WorkflowRolePager_PageIndexChanged(object sender, CommandEventArgs e)
        {
            WorkflowRolePager.CurrentPageIndex = (int)e.CommandArgument;
            RefreshWorkflowRoles();
        }

        /// <summary>
        /// 添加工作流角色
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void AddWorkflowRole_Click(object sender, EventArgs e)
        {
            if (IsValid && !string.IsNullOrEmpty(WorkflowRoleIds.Value))
            {
                IDepartmentService service = ServiceContainer.GetService<IDepartmentService>();
                User user = service.GetUser(Id.Value);
                if (user != null)
                {
                    // Workflow role ids follow the same "|"-separated format as permission roles,
                    // but they go into the separate WorkflowRoles collection.
                    user.WorkflowRoles.Merge(WorkflowRoleIds.Value.Split<string>(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries));
                    service.SaveUser(user);
                }
                WorkflowRoleIds.Value = "";
                RefreshWorkflowRoles();
            }
        }

        /// <summary>
        /// 删除工作流角色
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void DeleteWorkflowRole_Click(object sender, EventArgs e)
        {
            if (IsValid && !string.IsNullOrEmpty(WorkflowRoleIds.Value))
            {
                IDepartmentService service = ServiceContainer.GetService<IDepartmentService>();
                User user = service.GetUser(Id.Value);
                if (user != null)
                {
                    user.WorkflowRoles.Remove(WorkflowRoleIds.Value.Split<string>(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries));
                    service.SaveUser(user);
                }
                WorkflowRoleIds.Value = "";
                RefreshWorkflowRoles();
            }
        }

        /// <summary>
        /// 刷新权限角色清单
        /// </summary>
        private void RefreshRoles()
        {
            int total;
            // Roles are fetched for this user's id and for the role pager's current page, and the
            // out total sizes RolePager.
            Roles.DataSource = ServiceContainer.GetService<IRoleService>().GetRoles(Id.Value, RolePager.CurrentPageIndex, RolePager.PageSize, out total);
            Roles.DataBind();
            RolePager.Count = total;
        }

        /// <summary>
        /// 刷新用户资料
        /// </summary>
        /// <param name="id">标识</param>
        private void RefreshUser(string id)
        {
            User user = null;
            IDepartmentService service = ServiceContainer.GetService<IDepartmentService>();
            if (!string.IsNullOrEmpty(id))
            {
                user = service.GetUser(id);
            }
            Department.Items.Clear();
            // The department dropdown is rebuilt on every refresh, with an empty id passed to
            // ConvertToItems.
            Department.Items.AddRange(this.ConvertToItems(service.GetDepartment(), "", '—').ToArray());

            BinderUtility.BindToControls<User, string>(this, user);
        }

        /// <summary>
        /// 刷新工作流角色清单
        /// </summary>
        private void RefreshWorkflowRoles()
        {
            int total;
            // Workflow roles use their own pager, so paging one list does not move the other.
            WorkflowRoles.DataSource = ServiceContainer.GetService<IWorkflowRoleService>().GetWorkflowRoles(Id.Value, WorkflowRolePager.CurrentPageIndex, WorkflowRolePager.PageSize, out total);
            WorkflowRoles.DataBind();
            WorkflowRolePager.Count = total;
        }

        /// <summary>
        /// 保存用户
        /// </summary>
        private void SaveUser()
        {
            User user = new User();
            IDepartmentService service = ServiceContainer.GetService<IDepartmentService>();
            if (!string.IsNullOrEmpty(Id.Value))
            {
                // An existing user is loaded so that properties not on the form keep their stored
                // values. A new user starts from the empty User above.
                user = service.GetUser(Id.Value);
            }

            BinderUtility.BindToEntity<User, string>(this, user, "|");
            // Department is set after binding, from the dropdown's selected value looked up
            // through the service.
            user.Department = service.GetDepartment(Department.SelectedValue);

            service.SaveUser(user);
        }

    }
}
