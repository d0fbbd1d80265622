/*
 * Defines the root state-machine workflow, adding a single Template string to the base workflow.
 */
using System;
using Agile.OA.Entity;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
namespace Agile.OA.Workflow.Activities
{
    public class WorkflowActivity : StateMachineWorkflowActivity
    {
        /// <summary>
        /// The value is held in the activity's dependency property store, not a field, so the
        /// workflow runtime and designer can read and set it.
        /// </summary>
        public static DependencyProperty TemplateProperty = DependencyProperty.Register("Template", typeof(String), typeof(WorkflowActivity));

        public String Template
        {
            // The as cast returns null when no Template has been set.
            get { return this.GetValue(TemplateProperty) as string; }
            set { this.SetValue(TemplateProperty, value); }
        }

        public WorkflowActivity()
            : this("")
        {

        }

        public WorkflowActivity(String name)
            : base(name)
        {

        }
    }
}
