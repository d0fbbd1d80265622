/*
 * Declares one check that answers true or false for a principal and an HttpRequest.
 */
using System.Security.Principal;
using System.Web;

namespace Agile.OA.Contract
{
    /// <summary>
    /// 访问权限服务.
    /// </summary>
    public interface IPermissionService
    {
        bool HasPermission(IPrincipal principal, HttpRequest request);
    }
}
