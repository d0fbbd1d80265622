/*
 * Checks each authenticated request against the permission service during the application's
 * AuthorizeRequest stage. Before the check, an identity that is not yet a User entity is replaced:
 * the matching User is looked up by nickname and wrapped in a GenericPrincipal with that user's
 * roles. A refused request ends with an AuthorizationException naming the URL, while anonymous
 * requests pass unchecked.
 */
using System;
using System.Security.Principal;
using System.Web;
using Agile.Framework.Service;
using Agile.Framework.Utility;
using Agile.OA.Contract;
using Agile.OA.Entity;

namespace Agile.OA.Web
{
    /// <summary>
    /// 授权模块处理授权并创建授权异常。
    /// </summary>
    public class AuthorizationModule:IHttpModule
    {
        public AuthorizationModule()
        {            
        }
        /// <summary>
        /// 授权处理事件。
        /// </summary>
        /// <param name="sender">事件发起方式。</param>
        /// <param name="e">事件参数。</param>
        private void AuthorizeRequest(Object sender,EventArgs e)
        {                 
            if (HttpContext.Current.User.Identity.IsAuthenticated)
            {
                if (!(HttpContext.Current.User.Identity is User))
                {
                    // When no user matches the name, the original principal stays and is still
                    // passed to the permission check.
                    User user = ServiceContainer.GetService<IDepartmentService>().GetUserByNickname(HttpContext.Current.User.Identity.Name);
                    if (user != null)
                    {
                        user.AuthenticationType = "Forms";
                        user.IsAuthenticated = true;
                        // GenericPrincipal takes the User as its identity, so User implements
                        // IIdentity; the user's roles become the principal's role list.
                        HttpContext.Current.User = new GenericPrincipal(user, ConverterUtility.ToArray<string>(user.Roles));
                    }
                }
                IPermissionService permissionService = ServiceContainer.GetService<IPermissionService>();
                if (!permissionService.HasPermission(HttpContext.Current.User, HttpContext.Current.Request))
                {
                    throw new AuthorizationException(string.Format("The visit of {0} has been rejected.", HttpContext.Current.Request.Url));
                }
            }
        }

        public void Dispose()
        {
        }

        public void Init(HttpApplication context)
        {
            context.AuthorizeRequest += AuthorizeRequest;
        }
    }
}
