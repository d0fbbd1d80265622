// Stand-in for the part of Windows Workflow Foundation 3 (System.Workflow.Runtime) that Agile OA
// calls: the runtime loads a XOML definition into an activity tree, keeps its running instances,
// unloads them through the persistence service it was given and loads them back by instance id;
// the manual scheduler carries out a state change asked for through StateMachineWorkflowInstance.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime.Hosting;
using System.Xml;

namespace System.Workflow.Runtime
{
    /// <summary>
    /// Hosts the workflow instances and the services they use.
    /// </summary>
    public class WorkflowRuntime
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string WorkflowNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/workflow";

        private readonly List<object> services = new List<object>();
        private readonly Dictionary<Guid, WorkflowInstance> instances = new Dictionary<Guid, WorkflowInstance>();

        public bool IsStarted { get; private set; }

        /// <summary>
        /// Only sets the flag in this stub; WF's StartRuntime also starts the services that were
        /// added and raises the Started event.
        /// </summary>
        public void StartRuntime()
        {
            IsStarted = true;
        }

        public void AddService(object service)
        {
            if (service is ManualWorkflowSchedulerService)
            {
                ((ManualWorkflowSchedulerService)service).Runtime = this;
            }
            services.Add(service);
        }

        /// <summary>
        /// Gives the first service of the type, or the default when there is none; WF's
        /// GetService&lt;T&gt; throws InvalidOperationException when more than one service of the
        /// type was added.
        /// </summary>
        public T GetService<T>()
        {
            return services.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// In this stub the definition is not validated and the runtime is not started; WF's
        /// CreateWorkflow starts a runtime that is not yet started and rejects an invalid
        /// definition with WorkflowValidationFailedException.
        /// </summary>
        public WorkflowInstance CreateWorkflow(XmlReader workflowDefinitionReader)
        {
            XmlDocument document = new XmlDocument();
            document.Load(workflowDefinitionReader);
            Activity root = (Activity)Build(document.DocumentElement);
            root.SetValue(Activity.ActivityContextGuidProperty, Guid.NewGuid());
            return Add(root);
        }

        public WorkflowInstance GetWorkflow(Guid instanceId)
        {
            lock (instances)
            {
                WorkflowInstance instance;
                if (instances.TryGetValue(instanceId, out instance))
                {
                    return instance;
                }
            }
            WorkflowPersistenceService persistence = GetService<WorkflowPersistenceService>();
            Activity root = persistence == null ? null : persistence.Load(instanceId);
            if (root == null || !instanceId.Equals(root.GetValue(Activity.ActivityContextGuidProperty)))
            {
                throw new InvalidOperationException(string.Format("Workflow instance {0} not found.", instanceId));
            }
            return Add(root);
        }

        private WorkflowInstance Add(Activity root)
        {
            WorkflowInstance instance = new WorkflowInstance(this, root);
            lock (instances)
            {
                instances[instance.InstanceId] = instance;
            }
            return instance;
        }

        internal void Unload(WorkflowInstance instance)
        {
            WorkflowPersistenceService persistence = GetService<WorkflowPersistenceService>();
            if (persistence != null)
            {
                persistence.Save(instance.GetWorkflowDefinition());
            }
            lock (instances)
            {
                instances.Remove(instance.InstanceId);
            }
        }

        #region XOML

        private object Build(XmlElement element)
        {
            object target = Activator.CreateInstance(ResolveType(element.NamespaceURI, element.LocalName));
            foreach (XmlAttribute attribute in element.Attributes)
            {
                if (attribute.Prefix != "xmlns" && attribute.Name != "xmlns")
                {
                    SetProperty(target, attribute.LocalName, element, attribute.Value);
                }
            }
            foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
            {
                int dot = child.LocalName.IndexOf('.');
                if (dot > 0)
                {
                    XmlElement value = child.ChildNodes.OfType<XmlElement>().FirstOrDefault();
                    SetProperty(target, child.LocalName.Substring(dot + 1), value, null);
                }
                else if (target is CompositeActivity)
                {
                    ((CompositeActivity)target).Activities.Add((Activity)Build(child));
                }
                else
                {
                    ((IList)target).Add(Build(child));
                }
            }
            return target;
        }

        private void SetProperty(object target, string name, XmlElement element, string text)
        {
            PropertyInfo property = target.GetType().GetProperties().FirstOrDefault(p => p.Name == name && p.CanWrite);
            if (property == null)
            {
                return;
            }
            object value = null;
            if (text == null)
            {
                value = element == null ? null : Build(element);
            }
            else if (text.StartsWith("{x:Type "))
            {
                string[] parts = text.Substring(8).TrimEnd('}').Split(':');
                value = ResolveType(element.GetNamespaceOfPrefix(parts[0]), parts[1]);
            }
            else if (text != "{x:Null}")
            {
                value = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(text);
            }
            property.SetValue(target, value, null);
        }

        private static Type ResolveType(string xmlNamespace, string name)
        {
            if (xmlNamespace == WorkflowNamespace)
            {
                return typeof(StateActivity).Assembly.GetType("System.Workflow.Activities." + name, true);
            }
            // clr-namespace:Namespace;Assembly=AssemblyName
            string[] parts = xmlNamespace.Substring("clr-namespace:".Length).Split(new[] { ";Assembly=" }, StringSplitOptions.None);
            return Type.GetType(string.Format("{0}.{1}, {2}", parts[0], name, parts[1]), true);
        }

        #endregion
    }

    /// <summary>
    /// A workflow instance of the runtime.
    /// </summary>
    public sealed class WorkflowInstance
    {
        private static readonly DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(string), typeof(WorkflowInstance));

        private readonly Activity root;

        internal WorkflowInstance(WorkflowRuntime runtime, Activity root)
        {
            WorkflowRuntime = runtime;
            this.root = root;
        }

        public WorkflowRuntime WorkflowRuntime { get; private set; }

        public Guid InstanceId
        {
            get { return (Guid)root.GetValue(Activity.ActivityContextGuidProperty); }
        }

        internal string PendingState { get; set; }

        public Activity GetWorkflowDefinition()
        {
            return root;
        }

        public void Start()
        {
            StateMachineWorkflowActivity machine = root as StateMachineWorkflowActivity;
            if (machine != null)
            {
                machine.CurrentStateName = machine.InitialStateName;
            }
        }

        internal void Run()
        {
            StateMachineWorkflowActivity machine = root as StateMachineWorkflowActivity;
            if (machine != null && PendingState != null && root.GetValue(StatusProperty) == null)
            {
                machine.CurrentStateName = PendingState;
                PendingState = null;
                if (machine.CurrentStateName == machine.CompletedStateName)
                {
                    machine.CurrentStateName = null;
                    WorkflowRuntime.Unload(this);
                }
            }
        }

        /// <summary>
        /// The error text is ignored and no WorkflowSuspended event is raised in this stub, unlike
        /// WF, which passes the error to that event.
        /// </summary>
        public void Suspend(string error)
        {
            root.SetValue(StatusProperty, "Suspended");
        }

        public void Resume()
        {
            if ((string)root.GetValue(StatusProperty) == "Suspended")
            {
                root.SetValue(StatusProperty, null);
            }
        }

        /// <summary>
        /// The error text is ignored and no WorkflowTerminated event is raised in this stub, unlike
        /// WF, which reports the error through that event.
        /// </summary>
        public void Terminate(string error)
        {
            root.SetValue(StatusProperty, "Terminated");
            WorkflowRuntime.Unload(this);
        }

        /// <summary>
        /// Unloads and returns true even for an instance that is not idle; WF's TryUnload returns
        /// false and keeps such an instance loaded.
        /// </summary>
        public bool TryUnload()
        {
            WorkflowRuntime.Unload(this);
            return true;
        }
    }
}

namespace System.Workflow.Runtime.Hosting
{
    /// <summary>
    /// Runs an instance's scheduled work on the caller's thread.
    /// </summary>
    public class ManualWorkflowSchedulerService
    {
        internal WorkflowRuntime Runtime { get; set; }

        public bool RunWorkflow(Guid workflowInstanceId)
        {
            WorkflowInstance instance = Runtime.GetWorkflow(workflowInstanceId);
            instance.Run();
            return true;
        }
    }

    /// <summary>
    /// Saves and loads workflow instances.
    /// </summary>
    public abstract class WorkflowPersistenceService
    {
        protected abstract Activity LoadCompletedContextActivity(Guid scopeId, Activity outerActivity);

        protected abstract Activity LoadWorkflowInstanceState(Guid instanceId);

        protected abstract void SaveCompletedContextActivity(Activity activity);

        protected abstract void SaveWorkflowInstanceState(Activity rootActivity, bool unlock);

        /// <summary>
        /// This stub never calls UnloadOnIdle, unlike WF, which asks it whether to unload an
        /// instance each time that instance goes idle.
        /// </summary>
        protected abstract bool UnloadOnIdle(Activity activity);

        protected abstract void UnlockWorkflowInstanceState(Activity rootActivity);

        internal Activity Load(Guid instanceId)
        {
            return LoadWorkflowInstanceState(instanceId);
        }

        internal void Save(Activity rootActivity)
        {
            SaveWorkflowInstanceState(rootActivity, true);
        }

        protected static byte[] GetDefaultSerializedForm(Activity activity)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter(new ActivitySurrogate(), new StreamingContext()).Serialize(stream, activity);
                return stream.ToArray();
            }
        }

        protected static Activity RestoreFromDefaultSerializedForm(byte[] activityBytes, Activity outerActivity)
        {
            using (MemoryStream stream = new MemoryStream(activityBytes))
            {
                return (Activity)new BinaryFormatter(new ActivitySurrogate(), new StreamingContext()).Deserialize(stream);
            }
        }

        /// <summary>
        /// Serializes every activity by its fields, whether its class is marked serializable or not.
        /// </summary>
        private sealed class ActivitySurrogate : ISerializationSurrogate, ISurrogateSelector
        {
            private static IEnumerable<FieldInfo> Fields(Type type)
            {
                for (; type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsNotSerialized)
                        {
                            yield return field;
                        }
                    }
                }
            }

            public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
            {
                foreach (FieldInfo field in Fields(obj.GetType()))
                {
                    info.AddValue(field.DeclaringType.FullName + "." + field.Name, field.GetValue(obj));
                }
            }

            public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
            {
                foreach (FieldInfo field in Fields(obj.GetType()))
                {
                    field.SetValue(obj, info.GetValue(field.DeclaringType.FullName + "." + field.Name, field.FieldType));
                }
                return obj;
            }

            public ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
            {
                selector = this;
                return typeof(Activity).IsAssignableFrom(type) ? this : null;
            }

            public void ChainSelector(ISurrogateSelector selector)
            {
            }

            public ISurrogateSelector GetNextSelector()
            {
                return null;
            }
        }
    }
}
