/*
 * Shows users one page at a time through the department service and removes the users whose ids
 * are posted in the Ids hidden field. The pager's current index and page size choose the page, and
 * every change ends by rebinding through RefreshUsers.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Agile.Framework.Service;
using Agile.Framework.Utility;
using Agile.OA.Contract;

namespace Agile.OA.Web.Admin
{
    /// <summary>
    /// 列出所有的用户信息。
    /// </summary>
    public class ListUser : Page
    {
        protected Button Delete;
        protected ListView Users;
        protected HiddenField Ids;
        protected Agile.Framework.Web.UI.Controls.Pager Pager;

        /// <summary>
        /// 初次载入时，列出所有的用户信息。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                RefreshUsers();
            }
        }

        protected void Pager_PageIndexChanged(object sender, CommandEventArgs e)
        {
            // CommandArgument must hold a boxed int page index; any other type makes the cast
            // throw InvalidCastException.
            Pager.CurrentPageIndex = (int) e.CommandArgument;
            RefreshUsers();
        }

        protected void Delete_Click(object sender, EventArgs e)
        {
            // An empty selection is ignored. Otherwise the ids are split on '|', with empty
            // entries removed, and deleted in one RemoveUsers call.
            if (IsValid && !string.IsNullOrEmpty(Ids.Value))
            {
                IDepartmentService departmentService = ServiceContainer.GetService<IDepartmentService>();
                departmentService.RemoveUsers(ConverterUtility.Split<string>(Ids.Value,new []{"|"},StringSplitOptions.RemoveEmptyEntries));
                Ids.Value = "";
                RefreshUsers();
            }
        }

        private void RefreshUsers()
        {
            int count;
            Users.DataSource =
                ServiceContainer.GetService<IDepartmentService>().GetUsers(Pager.CurrentPageIndex, Pager.PageSize,
                                                                           out count);
            Users.DataBind();
            Pager.Count = count;
        }
    }
}
