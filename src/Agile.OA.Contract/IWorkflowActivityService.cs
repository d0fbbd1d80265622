/*
 * Declares two calls: reading a WorkflowActivity by string id and saving one.
 */
using Agile.OA.Entity;

namespace Agile.OA.Contract
{
    /// <summary>
    /// 工作流程活动（持久化内容）服务.
    /// </summary>
    public interface IWorkflowActivityService
    {
        WorkflowActivity GetWorkflowActivity(string id);
        void SaveWorkflowActivity(WorkflowActivity workflowActivity);
    }
}
