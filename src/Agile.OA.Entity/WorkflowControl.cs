/*
 * Workflow control entity for one control attached to a task. It holds an identity, a name, a
 * type, display text, an activity attribute string and a back-reference to its WorkflowTask. Every
 * property is a plain field; all start null and none is validated. WorkflowControls, a List of
 * this type, groups them.
 */
using System;
using Agile.Framework.Entity;

namespace Agile.OA.Entity
{
    /// <summary>
    /// 工作流控件实体类。
    /// </summary>
    [Serializable]
    public class WorkflowControl : IEntity<string>
    {
        /// <summary>
        /// Kept as one free-form string; any structure inside it is left to whoever reads it.
        /// </summary>
        private string _attribute = default(string);
        /// <summary>
        /// 工作流活动属性。
        /// </summary>
        public string Attribute
        {
            get
            {
                return _attribute;
            }
            set
            {
                _attribute = value;
            }
        }

        private string _description = default(string);
        /// <summary>
        /// 描述。
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        private string _id = default(string);
        /// <summary>
        /// Id.
        /// </summary>
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        private string _name = default(string);
        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Back-reference to the owning task. Assigning it does not add this control to
        /// WorkflowTask.Controls, and adding the control there does not set this property, so both
        /// must be set to keep the link consistent.
        /// </summary>
        private WorkflowTask _task = default(WorkflowTask);
        /// <summary>
        /// 工作流任务。
        /// </summary>
        public WorkflowTask Task
        {
            get
            {
                return _task;
            }
            set
            {
                _task = value;
            }
        }

        private string _text = default(string);
        /// <summary>
        /// 资源文本。
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Type, Text and Attribute are unchecked strings, so a null here means the value was never
        /// assigned.
        /// </summary>
        private string _type = default(string);
        /// <summary>
        /// Type.
        /// </summary>
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
    }
}
