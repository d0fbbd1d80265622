/*
 * Signs a user in with forms authentication. A custom validator checks the nickname and password
 * through IDepartmentService. Logon runs only when that check passes, then issues the auth cookie
 * under the nickname and returns to the page that required login.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;

using Agile.Framework.Service;
using Agile.OA.Contract;

namespace Agile.OA.Web
{
    /// <summary>
    /// 定义：登录密码验证页面
    /// </summary>
    public partial class Login : Page
    {
        /// <summary>
        /// 页面载入
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 密码服务器端验证
        /// </summary>
        /// <param name="source">来源控件</param>
        /// <param name="args">事件参数</param>
        protected void Password_ServerValidate(object source, ServerValidateEventArgs args)
        {
            // A false result fails the validator, which makes IsValid false so Logon_Click does
            // nothing.
            args.IsValid = ServiceContainer.GetService<IDepartmentService>().VerifyUser(Nickname.Text, Password.Text);
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void Logon_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                FormsAuthentication.SetAuthCookie(Nickname.Text, RememberMe.Checked);
                // RememberMe decides whether the auth cookie is persistent. The nickname becomes
                // the authenticated user name.
                FormsAuthentication.RedirectFromLoginPage(Nickname.Text, RememberMe.Checked);
            }
        }
    }
}
