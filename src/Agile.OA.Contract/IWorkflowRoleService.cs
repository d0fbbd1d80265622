/*
 * Declares workflow role operations in the same shape as IRoleService: one role by id, paged lists
 * overall or per user id with an out count, a check by id and name, saving, and removal by a list
 * of ids.
 */
using System.Collections.Generic;
using Agile.OA.Entity;

namespace Agile.OA.Contract
{
    /// <summary>
    /// 工作流程角色服务.
    /// </summary>
    public interface IWorkflowRoleService
    {
        WorkflowRole GetWorkflowRole(string id);
        IList<WorkflowRole> GetWorkflowRoles(int pageIndex, int pageSize, out int count);
        IList<WorkflowRole> GetWorkflowRoles(string userId, int pageIndex, int pageSize, out int count);
        bool HasWorkflowRole(string id, string name);
        void RemoveWorkflowRoles(IList<string> ids);
        void SaveWorkflowRole(WorkflowRole workflowRole);
    }
}
