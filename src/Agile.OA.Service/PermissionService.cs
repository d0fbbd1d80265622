/*
 * Lets any authenticated principal through, but keeps paths under ~/Admin/ for principals in the
 * Administrator role.
 */
using System;
using System.Security.Principal;
using System.Web;

namespace Agile.OA.Service
{
    public class PermissionService : Agile.OA.Contract.IPermissionService
    {
        /// <summary>
        /// 可以使用系统管理 (Admin/) 的角色标识.
        /// </summary>
        public const string AdministratorRole = "Administrator";

        #region IPermissionService Members

        public bool HasPermission(IPrincipal principal, HttpRequest request)
        {
            // 已登录的用户可以访问, 系统管理只对管理员角色开放.
            if (principal == null || !principal.Identity.IsAuthenticated)
            {
                return false;
            }
            // The prefix test ignores case, so ~/admin/Users.aspx needs the role, while
            // ~/Home.aspx passes for any signed-in user.
            return !request.AppRelativeCurrentExecutionFilePath.StartsWith("~/Admin/", StringComparison.OrdinalIgnoreCase) || principal.IsInRole(AdministratorRole);
        }

        #endregion
    }
}
