/*
 * Reads and saves WorkflowActivity records by string id through the inherited Provider; it serves
 * as the store behind IWorkflowActivityService, which the workflow persistence service uses.
 */
using Agile.OA.Entity;
using Agile.OA.Contract;

namespace Agile.OA.Service
{
    public class WorkflowActivityService : Agile.Framework.Service.ServiceBase<WorkflowActivity, string>, IWorkflowActivityService
    {
        #region IWorkflowActivityService Members

        public WorkflowActivity GetWorkflowActivity(string id)
        {
            // The persistence service treats a null result as no saved state.
            return Provider.GetEntity(id);
        }

        public void SaveWorkflowActivity(WorkflowActivity workflowActivity)
        {
            Provider.SaveEntity(workflowActivity);
        }

        #endregion
    }
}
