/*
 * Workflow task entity that is assigned to a user and carries its controls. It sits in the middle
 * of a two-way graph: Instance points up to the instance whose Tasks list may hold it, and
 * Controls lists WorkflowControl objects whose Task property points back. These links are set
 * independently. Code that builds or edits the graph must set both directions, and code that walks
 * it must expect cycles. All properties are plain fields with no validation.
 */
using System;
using System.Collections.Generic;
using Agile.Framework.Entity;

namespace Agile.OA.Entity
{
    /// <summary>
    /// 工作流任务实体类。
    /// </summary>
    [Serializable]
    public class WorkflowTask : IEntity<string>
    {
        /// <summary>
        /// Starts null rather than empty. The stored list is returned as is, so changes made
        /// through the getter alter this task's controls.
        /// </summary>
        private IList<WorkflowControl> _controls = default(IList<WorkflowControl>);
        /// <summary>
        /// 工作流控件集合。
        /// </summary>
        public IList<WorkflowControl> Controls
        {
            get
            {
                return _controls;
            }
            set
            {
                _controls = value;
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

        /// <summary>
        /// Null marks a time that has not been recorded. No ordering between StartTime and
        /// FinishTime is enforced, and either can be null on its own.
        /// </summary>
        private DateTime? _finishTime = default(DateTime?);
        /// <summary>
        /// Finish timestamp.
        /// </summary>
        public DateTime? FinishTime
        {
            get
            {
                return _finishTime;
            }
            set
            {
                _finishTime = value;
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

        /// <summary>
        /// Back-reference to the owning instance; setting it does not add this task to
        /// Instance.Tasks.
        /// </summary>
        private WorkflowInstance _instance = default(WorkflowInstance);
        /// <summary>
        /// Instance of the task.
        /// </summary>
        public WorkflowInstance Instance
        {
            get
            {
                return _instance;
            }
            set
            {
                _instance = value;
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

        private DateTime? _startTime = default(DateTime?);
        /// <summary>
        /// Start timestamp.
        /// </summary>
        public DateTime? StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                _startTime = value;
            }
        }

        /// <summary>
        /// Status and Type are unchecked strings that start null.
        /// </summary>
        private string _status = default(string);
        /// <summary>
        /// Status.
        /// </summary>
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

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

        /// <summary>
        /// UserId and UserName are separate stored strings, so renaming a User does not update
        /// tasks that already hold the old name.
        /// </summary>
        private string _userId = default(string);
        /// <summary>
        /// User's Id of the Task.
        /// </summary>
        public string UserId
        {
            get
            {
                return _userId;
            }
            set
            {
                _userId = value;
            }
        }

        private string _userName = default(string);
        /// <summary>
        /// User's Name of the Task.
        /// </summary>
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }
    }
}
