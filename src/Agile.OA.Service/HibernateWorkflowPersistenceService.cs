/*
 * Keeps Windows Workflow Foundation activity state as serialized bytes in WorkflowActivity
 * records, read and written through IWorkflowActivityService. Whole instances and completed
 * context activities share one path: saving an instance saves its root as a context keyed by its
 * context Guid, and loading an instance loads a context with no outer activity. ActivityService
 * must be assigned before the runtime calls any load or save.
 */
using System;
using System.Workflow.Runtime.Hosting;
using System.Workflow.ComponentModel;
using Agile.OA.Contract;
using Agile.OA.Entity;


namespace Agile.OA.Service
{
    /// <summary>
    /// 实现WorkflowPersistenceService，实现工作流持久化
    /// </summary>
    public class HibernateWorkflowPersistenceService : WorkflowPersistenceService
    {
        /// <summary>
        /// Defaults to false; UnloadOnIdle returns this same value for every activity.
        /// </summary>
        private bool unloadOnIdle = false;
        public HibernateWorkflowPersistenceService()
            : base()
        {
        }
        public HibernateWorkflowPersistenceService(bool unloadOnIdle)
            : base()
        {
            this.unloadOnIdle = unloadOnIdle;
        }

        /// <summary>
        /// Static, so every instance of this class uses whichever service was assigned last.
        /// </summary>
        private static IWorkflowActivityService activityService;
        public IWorkflowActivityService ActivityService
        {
            get { return HibernateWorkflowPersistenceService.activityService; }
            set { HibernateWorkflowPersistenceService.activityService = value; }
        }


        protected override Activity LoadCompletedContextActivity(Guid scopeId, Activity outerActivity)
        {
            Activity activity = null;
            // The key is the Guid's default string form, the same form used as the record Id when
            // saving.
            WorkflowActivity activityInfo = ActivityService.GetWorkflowActivity(scopeId.ToString());
            // A missing record or empty content yields null rather than an exception.
            if (activityInfo != null
                && activityInfo.Content != null)
                activity = RestoreFromDefaultSerializedForm(activityInfo.Content, outerActivity);
            return activity;
        }

        protected override Activity LoadWorkflowInstanceState(Guid instanceId)
        {
            return LoadCompletedContextActivity(instanceId, null);
        }

        protected override void SaveCompletedContextActivity(Activity activity)
        {
            Guid scopeId = (Guid)activity.GetValue(Activity.ActivityContextGuidProperty);
            WorkflowActivity activityInfo = ActivityService.GetWorkflowActivity(scopeId.ToString());
            // With no stored record, a new one is created under the scope Guid; otherwise the
            // existing record's content is overwritten.
            if (activityInfo == null)
            {
                activityInfo = new WorkflowActivity();
                activityInfo.Id = scopeId.ToString();
            }
            activityInfo.Content = GetDefaultSerializedForm(activity);
            ActivityService.SaveWorkflowActivity(activityInfo);
        }

        protected override void SaveWorkflowInstanceState(Activity rootActivity, bool unlock)
        {
            SaveCompletedContextActivity(rootActivity);
        }

        protected override bool UnloadOnIdle(Activity activity)
        {
            return this.unloadOnIdle;
        }

        protected override void UnlockWorkflowInstanceState(Activity rootActivity)
        {
            return;
        }
    }
}
