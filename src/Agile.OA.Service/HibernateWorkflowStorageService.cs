/*
 * Stores and looks up workflow instances, tasks, controls, roles and users, each call running one
 * query or save. Instances go through the inherited Provider; tasks, controls, roles and users go
 * through four providers assigned through properties, which must be set before their methods run.
 * HasPermission is the one method with its own logic: it decides whether a user may act on a
 * permission list, checking direct grants in memory and falling back to department and role
 * queries whose id lists Convert builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Agile.Framework.Service;
using Agile.Framework.Data;

using Agile.OA.Entity;
using Agile.OA.Contract;

namespace Agile.OA.Service
{
    public class HibernateWorkflowStorageService : ServiceBase<WorkflowInstance, string>, IWorkflowStorageService
    {
        private IProvider<WorkflowControl, string> _controlProvider;

        public IProvider<WorkflowControl, string> ControlProvider
        {
            get { return _controlProvider; }
            set { _controlProvider = value; }
        }

        private IProvider<WorkflowRole, string> _roleProvider;

        public IProvider<WorkflowRole, string> RoleProvider
        {
            get { return _roleProvider; }
            set { _roleProvider = value; }
        }

        private IProvider<WorkflowTask, string> _taskProvider;

        public IProvider<WorkflowTask, string> TaskProvider
        {
            get { return _taskProvider; }
            set { _taskProvider = value; }
        }

        private IProvider<User, string> _userProvider;

        public IProvider<User, string> UserProvider
        {
            get { return _userProvider; }
            set { _userProvider = value; }
        }

        public HibernateWorkflowStorageService()
        { 
        
        }

        /// <summary>
        /// Collects the ids of permissions of one type after a leading empty string, so the list
        /// bound to an "in (...)" parameter is never empty. Example: Role r1, User u1, Role r2 with
        /// type "Role" give ["", "r1", "r2"].
        /// </summary>
        private IList<string> Convert(IList<WorkflowPermission> permissions,string type)
        {
            List<string> ids = new List<string> { "" };
            IEnumerable<string> typeIds = permissions.Where(p => p.Type == type).Select(p => p.Id);
            foreach (string id in typeIds)
            {
                ids.Add(id);
            }
            return ids;
        }

        public User GetUser(string id)
        {
            return UserProvider.GetEntity(id);
        }

        /// <summary>
        /// Matches controls through their task, requiring the task's instance id, name and status
        /// all to equal the given values.
        /// </summary>
        public IList<WorkflowControl> GetWorkflowControls(string instanceId, string taskName, string taskStatus)
        {
            IDictionary<string, object> namedParameters = new Dictionary<string, object>();
            namedParameters.Add("InstanceId", instanceId);
            namedParameters.Add("TaskName", taskName);
            namedParameters.Add("TaskStatus", taskStatus);
            return ControlProvider.GetEntities("E.Task.Instance.Id = :InstanceId and E.Task.Name = :TaskName and E.Task.Status = :TaskStatus", "", namedParameters);
        }

        public WorkflowInstance GetWorkflowInstance(string id)
        {
            return Provider.GetEntity(id);
        }

        /// <summary>
        /// Instances in status Created, Running or Suspended count as running; any other status is
        /// left out.
        /// </summary>
        public IList<WorkflowInstance> GetWorkflowRunningInstances()
        {
            return Provider.GetEntities("E.Status in ('Created', 'Running', 'Suspended')", "", null);
        }

        public WorkflowTask GetWorkflowTask(string instanceId, string name, string status)
        {
            IDictionary<string, object> namedParameters = new Dictionary<string, object>();
            namedParameters.Add("InstanceId", instanceId);
            namedParameters.Add("Name", name);
            namedParameters.Add("Status", status);
            return TaskProvider.GetEntity("E.Instance.Id = :InstanceId and E.Name = :Name and E.Status = :Status", "", namedParameters);
        }

        public IList<WorkflowTask> GetWorkflowTasks(string status)
        {
            IDictionary<string, object> namedParameters = new Dictionary<string, object>();
            namedParameters.Add("Status", status);
            return TaskProvider.GetEntities("E.Status = :Status", "", namedParameters);  
        }

        /// <summary>
        /// instanceStatus is bound as a list for the in clause, so a task in the given status is
        /// returned only when its instance's status is one of the listed values.
        /// </summary>
        public IList<WorkflowTask> GetWorkflowTasks(IList<string> instanceStatus, string status)
        {
            IDictionary<string, object> namedParameters = new Dictionary<string, object>();
            namedParameters.Add("Status", status);
            namedParameters.Add("InstanceStatus", instanceStatus);
            return TaskProvider.GetEntities("E.Status = :Status and E.Instance.Status in (:InstanceStatus)", "", namedParameters);
        }

        /// <summary>
        /// Checks three levels in turn and stops at the first match: a "User" permission naming
        /// userId, then membership in a department named by a "Department" permission, then
        /// membership in a role named by a "Role" permission. A null list yields false without any
        /// query.
        /// </summary>
        public bool HasPermission(IList<WorkflowPermission> permissions, string userId)
        {
            bool hasPermission = false;
            if (permissions == null)
            {
                return hasPermission;
            }
            hasPermission = permissions.Where(p => p.Type == "User" && p.Id == userId).Count() > 0;
            if (!hasPermission)
            {
                IDictionary<string, object> namedParameters = new Dictionary<string, object>();
                namedParameters.Add("UserId", userId);
                IList<string> ids = Convert(permissions, "Department");
                namedParameters.Add("DepartmentIds", ids);
                // With no Department permissions the bound list is just [""], matching only a user
                // whose department id is the empty string.
                hasPermission = UserProvider.GetEntities("E.Id = :UserId and E.Department.Id in (:DepartmentIds)", "", namedParameters).Count > 0;
            }
            if (!hasPermission)
            {
                IDictionary<string, object> namedParameters = new Dictionary<string, object>();
                namedParameters.Add("UserId", userId);
                IList<string> ids = Convert(permissions, "Role");
                namedParameters.Add("RoleIds", ids);
                // Example: permissions User u1 and Role r1 with userId u2: the direct check fails,
                // the department list is [""], and the result is true only if u2 is among r1's
                // Users.
                hasPermission = RoleProvider.GetEntities("E.Id in (:RoleIds) and :UserId in elements(E.Users)", "", namedParameters).Count > 0;
            }
            return hasPermission;
        }

        public void SaveWorkflowInstance(WorkflowInstance instance)
        {
            Provider.SaveEntity(instance);
        }

        public void SaveWorkflowTask(WorkflowTask task)
        {
            TaskProvider.SaveEntity(task);
        }
    }
}
