/*
 * Defines a workflow activity that pauses until the manual-task service raises one of its events.
 * The constructor fixes the interface and event, and the redeclared members hide them from the
 * designer's property grid.
 */
using System;
using System.ComponentModel;
using System.Workflow.Activities;
using System.Workflow.ComponentModel.Design;
using System.Workflow.ComponentModel;
namespace Agile.OA.Workflow.Activities
{
    public class ManualActivity : HandleExternalEventActivity //手工任务
    {
        public ManualActivity()
            : this("")
        {
        }

        public ManualActivity(String name)
            : base(name)
        {
            this.InterfaceType = typeof(IManualService);
            // Defaults to Waiting1, which must name an event on IManualService;
            // ManualService.RaiseEvent("Waiting1", id) then triggers it.
            this.EventName = "Waiting1";
        }

        /// <summary>
        /// Redeclared with new only to add Browsable(false); the value still lives in the base
        /// property.
        /// </summary>
        [Browsable(false)]
        public new Type InterfaceType
        {
            get { return base.InterfaceType; }
            set { base.InterfaceType = value; }
        }

        [Browsable(false)]
        public new WorkflowRoleCollection Roles
        {
            get { return base.Roles; }
            set { base.Roles = value; }
        }

        [Browsable(false)]
        public new event EventHandler<ExternalDataEventArgs> Invoked
        {
            // Handlers are kept under the base InvokedEvent dependency property, so the base
            // activity still finds and fires them.
            add { this.AddHandler(InvokedEvent, value); }
            remove { this.RemoveHandler(InvokedEvent, value); }
        }
    }
}
