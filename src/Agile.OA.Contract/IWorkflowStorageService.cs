/*
 * Declares the storage calls beneath the workflow service. Unlike IWorkflowService, instance ids
 * here are strings. Tasks are looked up by instance id, name and status, or listed by status,
 * optionally limited to a list of instance statuses. HasPermission checks a user id against a
 * task's permission list.
 */
using System.Collections.Generic;
using Agile.OA.Entity;

namespace Agile.OA.Contract
{
    /// <summary>
    /// 工作流程存储服务.
    /// </summary>
    public interface IWorkflowStorageService
    {
        User GetUser(string id);
        IList<WorkflowControl> GetWorkflowControls(string instanceId, string taskName, string taskStatus);
        WorkflowInstance GetWorkflowInstance(string id);
        IList<WorkflowInstance> GetWorkflowRunningInstances();
        WorkflowTask GetWorkflowTask(string instanceId, string name, string status);
        IList<WorkflowTask> GetWorkflowTasks(string status);
        IList<WorkflowTask> GetWorkflowTasks(IList<string> instanceStatus, string status);
        bool HasPermission(IList<WorkflowPermission> permissions, string userId);
        void SaveWorkflowInstance(WorkflowInstance instance);
        void SaveWorkflowTask(WorkflowTask task);
    }
}
