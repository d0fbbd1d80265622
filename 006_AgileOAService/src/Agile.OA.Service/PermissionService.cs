using System.Security.Principal;
using System.Web;

namespace Agile.OA.Service
{
    public class PermissionService : Agile.OA.Contract.IPermissionService
    {
        #region IPermissionService Members

        public bool HasPermission(IPrincipal principal, HttpRequest request)
        {
            return true;
        }

        #endregion
    }
}
