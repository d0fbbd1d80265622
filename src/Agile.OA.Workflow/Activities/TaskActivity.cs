/*
 * Defines a state for the state-machine workflow that carries controls and permissions, and is
 * persisted by the runtime when the state closes.
 */
using System;
using Agile.OA.Entity;
using System.Workflow.Activities;
using System.ComponentModel;
using System.Workflow.ComponentModel;
namespace Agile.OA.Workflow.Activities
{
    [PersistOnClose()]
    public class TaskActivity : StateActivity
    {
        private WorkflowControls _Controls;
        private WorkflowPermissions _Permissions;
        /// <summary>
        /// Content visibility makes the designer serialize the collection's items instead of a
        /// reference. The backing field stays null until something assigns it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public WorkflowControls Controls
        {
            get { return _Controls; }
            set { _Controls = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public WorkflowPermissions Permissions
        {
            get { return _Permissions; }
            set { _Permissions = value; }
        }

        public TaskActivity()
            : this("")
        {

        }
        public TaskActivity(String name)
            : base(name)
        {

        }
    }
}
