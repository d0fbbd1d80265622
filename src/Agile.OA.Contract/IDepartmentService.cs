/*
 * Declares department and user operations. Departments and users are fetched, saved and removed by
 * string ids. Removals take a list of ids. The paged lists take pageIndex and pageSize and give
 * back a count through an out parameter. HasUser and VerifyUser answer with a bool.
 */
using System.Collections.Generic;
using Agile.OA.Entity;

namespace Agile.OA.Contract
{
    /// <summary>
    /// 部门与用户服务.
    /// </summary>
    public interface IDepartmentService
    {
        Department GetDepartment();
        Department GetDepartment(string id);
        IList<User> GetRoleUsers(string roleId, int pageIndex, int pageSize, out int count);
        User GetUser(string id);
        User GetUserByNickname(string nickname);
        IList<User> GetUsers(string departmentId);
        IList<User> GetUsers(int pageIndex, int pageSize, out int count);
        IList<User> GetWorkflowRoleUsers(string workflowRoleId, int pageIndex, int pageSize, out int count);
        bool HasUser(string id, string nickname);
        void RemoveDepartments(IList<string> ids);
        void RemoveUsers(IList<string> ids);
        void SaveDepartment(Department department);
        void SaveUser(User user);
        bool VerifyUser(string nickname, string password);
    }
}
