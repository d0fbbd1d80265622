// Stand-in for the part of Windows Workflow Foundation 3 (System.Workflow.ComponentModel) that
// Agile OA calls: Mono ships only empty System.Workflow assemblies, so this assembly
// (System.Workflow.Stub) holds the activity tree, its dependency properties and its serialized form.
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Workflow.ComponentModel
{
    /// <summary>
    /// A named value that an activity holds.
    /// </summary>
    [Serializable]
    public sealed class DependencyProperty
    {
        public string Name { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
        {
            return new DependencyProperty { Name = ownerType.FullName + "." + name };
        }
    }

    /// <summary>
    /// Marks a state whose closing saves the instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PersistOnCloseAttribute : Attribute
    {
    }

    /// <summary>
    /// A step of a workflow.
    /// </summary>
    public class Activity
    {
        public static readonly DependencyProperty ActivityContextGuidProperty = DependencyProperty.Register("ActivityContextGuid", typeof(Guid), typeof(Activity));

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        [NonSerialized]
        private Dictionary<string, Delegate> handlers;

        public Activity()
            : this("")
        {
        }

        public Activity(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public object GetValue(DependencyProperty property)
        {
            object value;
            return values.TryGetValue(property.Name, out value) ? value : null;
        }

        public void SetValue(DependencyProperty property, object value)
        {
            values[property.Name] = value;
        }

        protected void AddHandler(DependencyProperty property, Delegate handler)
        {
            handlers = handlers ?? new Dictionary<string, Delegate>();
            Delegate current;
            handlers.TryGetValue(property.Name, out current);
            handlers[property.Name] = Delegate.Combine(current, handler);
        }

        protected void RemoveHandler(DependencyProperty property, Delegate handler)
        {
            Delegate current;
            if (handlers != null && handlers.TryGetValue(property.Name, out current))
            {
                handlers[property.Name] = Delegate.Remove(current, handler);
            }
        }
    }

    /// <summary>
    /// An activity that holds child activities.
    /// </summary>
    public class CompositeActivity : Activity
    {
        private readonly List<Activity> activities = new List<Activity>();

        public CompositeActivity()
            : this("")
        {
        }

        public CompositeActivity(string name)
            : base(name)
        {
        }

        public IList<Activity> Activities
        {
            get { return activities; }
        }

        public Activity GetActivityByName(string activityQualifiedName)
        {
            foreach (Activity activity in activities)
            {
                if (activity.Name == activityQualifiedName)
                {
                    return activity;
                }
                CompositeActivity composite = activity as CompositeActivity;
                Activity found = composite == null ? null : composite.GetActivityByName(activityQualifiedName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}

namespace System.Workflow.ComponentModel.Design
{
    /// <summary>
    /// Designer types are not used at run time; the namespace is named by the project's files.
    /// </summary>
    internal static class DesignNamespace
    {
    }
}
