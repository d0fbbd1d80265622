/*
 * Declares the workflow operations pages call. Definitions are addressed by string id and listed
 * or removed as strings. Running instances are addressed by the Guid that StartWorkflow returns,
 * and that Guid is what Save, Finish, Suspend, Resume, Terminate and the task and control lookups
 * take. Definitions are returned as WorkflowInstance too.
 */
using System;
using System.Collections.Generic;
using Agile.OA.Entity;

namespace Agile.OA.Contract
{
    /// <summary>
    /// 工作流程服务.
    /// </summary>
    public interface IWorkflowService
    {
        /// <summary>
        /// Save and Finish both take control values keyed by string and the acting user id; only
        /// Finish also names the next task and returns a bool.
        /// </summary>
        bool FinishWorkflow(Guid instanceId, IDictionary<string, string> controls, string userId, string nextTaskName);
        IList<WorkflowControl> GetWorkflowControls(Guid instanceId);
        IList<WorkflowControl> GetWorkflowControls(string template);
        WorkflowInstance GetWorkflowDefinition(string id);
        IList<WorkflowInstance> GetWorkflowDefinitions();
        IList<WorkflowTask> GetWorkflowInitialTasks(string userId);
        WorkflowInstance GetWorkflowInstance(Guid id);
        string GetWorkflowLayout(string id);
        IList<WorkflowTask> GetWorkflowNextTasks(Guid instanceId);
        IList<WorkflowInstance> GetWorkflowRunningInstances();
        WorkflowTask GetWorkflowTask(Guid instanceId);
        IList<WorkflowTask> GetWorkflowTasks(Guid instanceId);
        IList<string> GetWorkflowTemplates();
        IList<WorkflowTask> GetWorkflowWaitingTasks(string userId);
        void RemoveWorkflowDefinitions(IList<string> ids);
        void ResumeWorkflow(Guid instanceId);
        void SaveWorkflow(Guid instanceId, IDictionary<string, string> controls, string userId);
        /// <summary>
        /// Takes the diagram as a separate string beside the instance it describes.
        /// </summary>
        void SaveWorkflowDefinition(WorkflowInstance instance, string diagram);
        Guid StartWorkflow(string workflowName, string userId);
        void SuspendWorkflow(Guid instanceId);
        void TerminateWorkflow(Guid instanceId);
    }
}
