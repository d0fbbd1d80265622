// Stand-in for the part of Windows Workflow Foundation 3 (System.Workflow.Activities) that Agile OA
// calls: the state machine's activities, the external event activity and its data exchange, and
// StateMachineWorkflowInstance, which reads and moves a running instance's current state.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;

namespace System.Workflow.Activities
{
    /// <summary>
    /// Marks an interface whose events feed a workflow.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class ExternalDataExchangeAttribute : Attribute
    {
    }

    /// <summary>
    /// The data of an event raised for a workflow instance.
    /// </summary>
    [Serializable]
    public class ExternalDataEventArgs : EventArgs
    {
        public ExternalDataEventArgs(Guid instanceId)
        {
            InstanceId = instanceId;
        }

        public Guid InstanceId { get; private set; }
    }

    /// <summary>
    /// Holds the services whose events feed the workflows.
    /// </summary>
    public class ExternalDataExchangeService
    {
        private readonly List<object> services = new List<object>();

        public void AddService(object service)
        {
            services.Add(service);
        }

        public object GetService(Type serviceType)
        {
            return services.FirstOrDefault(serviceType.IsInstanceOfType);
        }
    }

    /// <summary>
    /// The roles that may raise an event.
    /// </summary>
    [Serializable]
    public class WorkflowRoleCollection : Collection<object>
    {
    }

    /// <summary>
    /// Waits for an event of an external data exchange interface.
    /// </summary>
    public class HandleExternalEventActivity : Activity
    {
        public static readonly DependencyProperty InvokedEvent = DependencyProperty.Register("Invoked", typeof(EventHandler<ExternalDataEventArgs>), typeof(HandleExternalEventActivity));

        public HandleExternalEventActivity()
            : this("")
        {
        }

        public HandleExternalEventActivity(string name)
            : base(name)
        {
        }

        public Type InterfaceType { get; set; }

        public string EventName { get; set; }

        public WorkflowRoleCollection Roles { get; set; }
    }

    /// <summary>
    /// A state: the event driven branches that lead out of it.
    /// </summary>
    public class StateActivity : CompositeActivity
    {
        public StateActivity()
            : this("")
        {
        }

        public StateActivity(string name)
            : base(name)
        {
        }
    }

    /// <summary>
    /// A branch that runs when its first activity's event comes.
    /// </summary>
    public class EventDrivenActivity : CompositeActivity
    {
    }

    /// <summary>
    /// Moves the state machine to another state.
    /// </summary>
    public class SetStateActivity : Activity
    {
        public string TargetStateName { get; set; }
    }

    /// <summary>
    /// The root of a state machine workflow.
    /// </summary>
    public class StateMachineWorkflowActivity : StateActivity
    {
        public StateMachineWorkflowActivity()
            : this("")
        {
        }

        public StateMachineWorkflowActivity(string name)
            : base(name)
        {
        }

        public string InitialStateName { get; set; }

        public string CompletedStateName { get; set; }

        public string CurrentStateName { get; internal set; }
    }

    /// <summary>
    /// A running state machine instance: its states and where it stands.
    /// </summary>
    public sealed class StateMachineWorkflowInstance
    {
        public StateMachineWorkflowInstance(WorkflowRuntime runtime, Guid instanceId)
        {
            WorkflowInstance = runtime.GetWorkflow(instanceId);
        }

        public WorkflowInstance WorkflowInstance { get; private set; }

        public StateMachineWorkflowActivity StateMachineWorkflow
        {
            get { return WorkflowInstance.GetWorkflowDefinition() as StateMachineWorkflowActivity; }
        }

        public string CurrentStateName
        {
            get { return StateMachineWorkflow.CurrentStateName; }
        }

        public StateActivity CurrentState
        {
            get { return CurrentStateName == null ? null : StateMachineWorkflow.GetActivityByName(CurrentStateName) as StateActivity; }
        }

        public ReadOnlyCollection<StateActivity> States
        {
            get { return StateMachineWorkflow.Activities.OfType<StateActivity>().ToList().AsReadOnly(); }
        }

        public ReadOnlyCollection<string> PossibleStateTransitions
        {
            get
            {
                List<string> names = new List<string>();
                StateActivity state = CurrentState;
                if (state != null)
                {
                    foreach (EventDrivenActivity branch in state.Activities.OfType<EventDrivenActivity>())
                    {
                        names.AddRange(branch.Activities.OfType<SetStateActivity>().Select(s => s.TargetStateName));
                    }
                }
                return names.Distinct().ToList().AsReadOnly();
            }
        }

        public void SetState(string targetStateName)
        {
            WorkflowInstance.PendingState = targetStateName;
        }
    }
}
