/*
 * Declares role lookups by id, paged role lists (all roles or those for a user id) with an out
 * count, a check by id and name, saving and removal by ids.
 */
using System.Collections.Generic;
using Agile.OA.Entity;

namespace Agile.OA.Contract
{
    /// <summary>
    /// 角色服务.
    /// </summary>
    public interface IRoleService
    {
        Role GetRole(string id);
        IList<Role> GetRoles(int pageIndex, int pageSize, out int count);
        IList<Role> GetRoles(string userId, int pageIndex, int pageSize, out int count);
        bool HasRole(string id, string name);
        void RemoveRoles(IList<string> ids);
        void SaveRole(Role role);
    }
}
