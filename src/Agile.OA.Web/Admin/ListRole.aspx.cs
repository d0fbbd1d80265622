/*
 * Shows roles one page at a time and deletes the roles whose ids are sent back in the Ids hidden
 * field. Page changes and deletions both end by rebinding the current page through RefreshRoles,
 * which also hands the total role count to the pager.
 */
using System;
using System.Web.UI.WebControls;
using Agile.Framework.Service;
using Agile.Framework.Utility;
using Agile.OA.Contract;

namespace Agile.OA.Web.Admin
{
    /// <summary>
    /// 列出所有的角色信息。
    /// </summary>
    public class ListRole : System.Web.UI.Page
    {
        protected Button Delete;
        protected ListView Roles;
        protected HiddenField Ids;
        protected Framework.Web.UI.Controls.Pager Pager;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                RefreshRoles();
            }
        }

        protected void Pager_PageIndexChanged(object sender, CommandEventArgs e)
        {
            Pager.CurrentPageIndex = (int) e.CommandArgument;
            RefreshRoles();
        }

        protected void Delete_Click(object sender, EventArgs e)
        {
            // Nothing happens when no role is selected. Otherwise all selected ids go to
            // RemoveRoles in one call, and Ids is cleared before rebinding.
            if (IsValid && !string.IsNullOrEmpty(Ids.Value))
            {
                IRoleService roleService = ServiceContainer.GetService<IRoleService>();
                roleService.RemoveRoles(ConverterUtility.Split<string>(Ids.Value, new[]{"|"}, StringSplitOptions.RemoveEmptyEntries));
                Ids.Value = "";
                RefreshRoles();
            }
        }

        private void RefreshRoles()
        {
            int count;
            Roles.DataSource =
                ServiceContainer.GetService<IRoleService>().GetRoles(Pager.CurrentPageIndex, Pager.PageSize, out count);
            Roles.DataBind();
            Pager.Count = count;
        }
    }
}
