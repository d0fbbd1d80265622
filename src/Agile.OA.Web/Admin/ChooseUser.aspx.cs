/*
 * Shows one page of users in a list for picking. A pager control decides which page is loaded. The
 * first request binds the page at the pager's current index, and each page change stores the new
 * index and rebinds.
 */
using System;
using System.Web.UI.WebControls;
using Agile.Framework.Service;
using Agile.OA.Contract;

namespace Agile.OA.Web.Admin
{
    /// <summary>
    /// 显示所有可用的用户来让用户选择。
    /// </summary>
    public class ChooseUser : System.Web.UI.Page
    {
        protected ListView Users;
        protected Framework.Web.UI.Controls.Pager Pager;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                RefreshUsers();                
            }
        }

        protected void Pager_PageIndexChanged(object sender, CommandEventArgs e)
        {
            Pager.CurrentPageIndex = (int) e.CommandArgument;
            RefreshUsers();
        }

        private void RefreshUsers()
        {
            int count;
            // The out parameter receives the total number of users, which the pager needs to work
            // out how many pages to offer.
            Users.DataSource =
                ServiceContainer.GetService<IDepartmentService>().GetUsers(Pager.CurrentPageIndex, Pager.PageSize,
                                                                           out count);
            Users.DataBind();
            Pager.Count = count;
        }
    }
}
