/*
 * Reads and saves departments and users for the OA module, each method running one query or save.
 * Departments go through the inherited Provider and users through UserProvider. Query text uses E
 * for the entity and :Name for a value bound from the named-parameter dictionary. Paged reads take
 * a page index and size and return the total match count through count.
 */
using System.Collections.Generic;

using Agile.Framework.Service;
using Agile.Framework.Data;

using Agile.OA.Entity;
using Agile.OA.Contract;

namespace Agile.OA.Service
{
    /// <summary>
    /// 机构服务
    /// </summary>
    public class DepartmentService : ServiceBase<Department,string>,IDepartmentService
    {
        /// <summary>
        /// Stays null until assigned from outside, so every user method fails with a
        /// NullReferenceException before then.
        /// </summary>
        private IProvider<User, string> _userProvider;

        public IProvider<User, string> UserProvider
        {
            get { return _userProvider; }
            set { _userProvider = value; }
        }

        public DepartmentService()
        {
        }

        /// <summary>
        /// Returns the top of the department tree, the department whose Parent is unset.
        /// </summary>
        public Department GetDepartment()
        {
            return Provider.GetEntity("E.Parent is null", "", null);
        }

        public Department GetDepartment(string id)
        {
            return Provider.GetEntity(id);
        }

        /// <summary>
        /// Pages through users whose Roles collection contains roleId, sorted by name; count
        /// receives the total across all pages, not this page's size.
        /// </summary>
        public IList<User> GetRoleUsers(string roleId, int pageIndex, int pageSize, out int count)
        {
            IDictionary<string, object> namedParameters = new Dictionary<string, object>();
            namedParameters.Add("RoleId", roleId);
            return UserProvider.GetEntities(":RoleId in elements(E.Roles)", "E.Name asc", namedParameters, pageIndex, pageSize, out count);
        }

        public User GetUser(string id)
        {
            return UserProvider.GetEntity(id);
        }

        public User GetUserByNickname(string nickname)
        {
            IDictionary<string, object> namedParameters = new Dictionary<string, object>();
            namedParameters.Add("Nickname", nickname);
            return UserProvider.GetEntity("E.Nickname = :Nickname", "", namedParameters);
        }

        public IList<User> GetUsers(string departmentId)
        {
            IDictionary<string, object> namedParameters = new Dictionary<string, object>();
            namedParameters.Add("DepartmentId", departmentId);
            return UserProvider.GetEntities("E.Department.Id = :DepartmentId", "E.Sequence asc, E.Name asc", namedParameters);
        }

        /// <summary>
        /// An empty condition selects every user, ordered by department sequence, then the user's
        /// own sequence, then name.
        /// </summary>
        public IList<User> GetUsers(int pageIndex, int pageSize, out int count)
        {
            return UserProvider.GetEntities("", "E.Department.Sequence asc, E.Sequence asc, E.Name asc", null, pageIndex, pageSize, out count);
        }

        public IList<User> GetWorkflowRoleUsers(string workflowRoleId, int pageIndex, int pageSize, out int count)
        {
            IDictionary<string, object> namedParameters = new Dictionary<string, object>();
            namedParameters.Add("WorkflowRoleId", workflowRoleId);
            return UserProvider.GetEntities(":WorkflowRoleId in elements(E.WorkflowRoles)", "E.Name asc", namedParameters, pageIndex, pageSize, out count);
        }

        /// <summary>
        /// True when a user other than the one with this id already has the nickname, so an
        /// existing user keeping its own nickname is not reported as a clash.
        /// </summary>
        public bool HasUser(string id, string nickname)
        {
            IDictionary<string, object> namedParameters = new Dictionary<string, object>();
            namedParameters.Add("Id", id);
            namedParameters.Add("Nickname", nickname);
            return UserProvider.GetEntities("E.Id != :Id and E.Nickname = :Nickname", "", namedParameters).Count > 0;
        }

        public void RemoveDepartments(IList<string> ids)
        {
            // The id "Agile.OA" is taken out of the caller's list before deletion, so this method
            // does not remove that department; the list passed in is changed in place.
            ids.Remove("Agile.OA");
            Provider.RemoveEntities(ids);
        }

        public void RemoveUsers(IList<string> ids)
        {
            UserProvider.RemoveEntities(ids);
        }

        public void SaveDepartment(Department department)
        {
            // Level is depth in the tree, taken from the parent's stored Level: no parent gives 0,
            // a child of that gives 1, a grandchild 2.
            department.Level = department.Parent == null ? 0 : department.Parent.Level + 1;
            Provider.SaveEntity(department);
        }

        public void SaveUser(User user)
        {
            UserProvider.SaveEntity(user);
        }

        /// <summary>
        /// True when at least one user has exactly this nickname and this password value as stored.
        /// </summary>
        public bool VerifyUser(string nickname, string password)
        {
            IDictionary<string, object> namedParameters = new Dictionary<string, object>();
            namedParameters.Add("Nickname", nickname);
            namedParameters.Add("Password", password);
            return UserProvider.GetEntities("E.Nickname = :Nickname and E.Password = :Password", "", namedParameters).Count > 0;
        }
    }
}
