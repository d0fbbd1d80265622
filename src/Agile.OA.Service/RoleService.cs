/*
 * Answers role lookups, paging, duplicate-name checks, removal and saving by handing query
 * fragments to the inherited Provider, in which E stands for the queried Role.
 */
using System.Collections.Generic;
using Agile.OA.Entity;
using Agile.OA.Contract;

using Agile.Framework.Data;

namespace Agile.OA.Service
{
    public class RoleService : Agile.Framework.Service.ServiceBase<Role, string>, IRoleService
    {
        #region IRoleService Members

        public Role GetRole(string id)
        {
            return Provider.GetEntity(id);
        }

        public IList<Role> GetRoles(int pageIndex, int pageSize, out int count)
        {
            // An empty filter selects all roles, sorted by name, with count set by Provider.
            return Provider.GetEntities("", "E.Name asc", null, pageIndex, pageSize, out count);
        }

        public IList<Role> GetRoles(string userId, int pageIndex, int pageSize, out int count)
        {
            IDictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("UserId", userId);
            // Matches roles whose Users collection holds the given user id.
            return Provider.GetEntities(":UserId in elements(E.Users)", "E.Name asc", parameters, pageIndex, pageSize, out count);
        }

        public bool HasRole(string id, string name)
        {
            IDictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("Id", id);
            parameters.Add("Name", name);
            // True only if a different role already uses the name: for id "r1" and name "Admin", a
            // role "r2" named "Admin" gives true, but "r1" alone gives false, so re-saving a role
            // does not clash with itself.
            return Provider.GetEntities("E.Id != :Id and E.Name = :Name", "", parameters).Count > 0;
        }

        public void RemoveRoles(IList<string> ids)
        {
            Provider.RemoveEntities(ids);
        }

        public void SaveRole(Role role)
        {
            Provider.SaveEntity(role);
        }

        #endregion
    }
}
