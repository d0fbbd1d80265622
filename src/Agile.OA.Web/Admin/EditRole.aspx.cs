/*
 * Edits one role and manages which users belong to it. The role is found from the Id hidden field,
 * or from the Id query string on first load. BinderUtility fills the form controls from a Role
 * entity and copies them back, while a paged list shows the role's current users. Selected user
 * ids arrive in the Ids hidden field as a '|'-separated string: Add merges them into the role's
 * user list, Delete removes them, and both then clear Ids and rebind the list. Save returns to
 * ListRole.aspx, whereas SaveAdd stays on the page and rebinds the form for another role.
 */
using System;
using System.Web.UI.WebControls;
using Agile.Framework.Service;
using Agile.Framework.Utility;
using Agile.OA.Contract;
using Agile.OA.Entity;

namespace Agile.OA.Web.Admin
{
    /// <summary>
    /// 编辑角色信息。
    /// </summary>
    public class EditRole : System.Web.UI.Page
    {
        protected HiddenField Id;
        protected TextBox Name;
        protected CustomValidator NameValidator;
        protected TextBox Description;
        protected Button Save;
        protected Button SaveAdd;
        protected Button Add;
        protected Button Delete;
        protected ListView Users;
        protected HiddenField Ids;
        protected Framework.Web.UI.Controls.Pager Pager;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                RefreshRole(Request.QueryString["Id"]);
                RefreshUsers();
            }
        }

        protected void Name_ServerValidate(object source, ServerValidateEventArgs args)
        {
            // The name fails validation when HasRole returns true for the current Id and the typed
            // name. Because Save, SaveAdd, Add and Delete all check IsValid, this validator can
            // block each of them.
            args.IsValid = !ServiceContainer.GetService<IRoleService>().HasRole(Id.Value,Name.Text);            
        }

        protected void Save_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                SaveRole();
                Response.Redirect("ListRole.aspx");
            }
        }

        protected void SaveAdd_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                SaveRole();
                // Passing an empty id skips the lookup, so a null role is bound to the controls.
                RefreshRole("");
                RefreshUsers();
            }
        }

        protected void Pager_PageIndexChanged(object sender, CommandEventArgs e)
        {
            Pager.CurrentPageIndex = (int)e.CommandArgument;
            RefreshUsers();
        }

        protected void Add_Click(object sender, EventArgs e)
        {
            if (IsValid && !string.IsNullOrEmpty(Ids.Value))
            {
                IRoleService roleService = ServiceContainer.GetService<IRoleService>();
                Role role = roleService.GetRole(Id.Value);
                // When no role is found for Id, nothing is saved, but Ids is still cleared and the
                // list is rebuilt.
                if (role != null)
                {
                    ConverterUtility.Merge<string>(role.Users, ConverterUtility.Split<string>(Ids.Value, new[]{"|"}, StringSplitOptions.RemoveEmptyEntries));
                    roleService.SaveRole(role);
                }
                Ids.Value = "";
                RefreshUsers();
            }
        }

        protected void Delete_Click(object sender, EventArgs e)
        {
            if (IsValid && !string.IsNullOrEmpty(Ids.Value))
            {
                IRoleService roleService = ServiceContainer.GetService<IRoleService>();
                Role role = roleService.GetRole(Id.Value);
                if (role != null)
                {
                    ConverterUtility.Remove<string>(role.Users, ConverterUtility.Split<string>(Ids.Value, new[]{"|"}, StringSplitOptions.RemoveEmptyEntries));
                    roleService.SaveRole(role);
                }
                Ids.Value = "";
                RefreshUsers();
            }            
        }

        private void RefreshRole(string id)
        {
            Role role = null;
            if (!string.IsNullOrEmpty(id))
            {
                role = ServiceContainer.GetService<IRoleService>().GetRole(id);                
            }
            BinderUtility.BindToControls<Role, string>(this, role, null);
        }

        private void RefreshUsers()
        {
            int count;
            // Users are fetched by the role Id after each save, so the list shows the stored
            // membership; count feeds the pager's total.
            Users.DataSource = ServiceContainer.GetService<IDepartmentService>().GetRoleUsers(Id.Value,Pager.CurrentPageIndex,Pager.PageSize,out count);
            Users.DataBind();
            Pager.Count = count;
        }

        private void SaveRole()
        {
            // A new Role is used when Id is empty; otherwise the stored role is loaded and then
            // overwritten from the controls, with '|' passed to the binder as the separator.
            Role role = new Role();
            IRoleService roleService = ServiceContainer.GetService<IRoleService>();
            if (!string.IsNullOrEmpty(Id.Value))
            {
                role = roleService.GetRole(Id.Value);
            }
            BinderUtility.BindToEntity<Role, string>(this, role, "|");
            roleService.SaveRole(role);
        }
    }    
}
