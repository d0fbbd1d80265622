/*
 * Workflow instance entity that holds its template name, status, start and finish times and a list
 * of tasks. Each WorkflowTask in Tasks can point back through its Instance property, but neither
 * side updates the other. All properties are plain stored fields, and nothing checks them against
 * each other.
 */
using System;
using System.Collections.Generic;
using Agile.Framework.Entity;

namespace Agile.OA.Entity
{
    /// <summary>
    /// 工作流实例实体类。
    /// </summary>
    [Serializable]
    public class WorkflowInstance : IEntity<string>
    {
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
        /// Nullable, so null can mark a time that has not been recorded. Nothing checks that
        /// FinishTime is later than StartTime or that it agrees with Status.
        /// </summary>
        private DateTime? _finishTime = default(DateTime?);
        /// <summary>
        /// 完成时间。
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

        private string _name = default(string);
        /// <summary>
        /// 名称。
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
        /// 开始时间。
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

        private string _status = default(string);
        /// <summary>
        /// 状态。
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

        /// <summary>
        /// Starts null rather than empty, so callers must check it before enumerating. The getter
        /// hands out the stored list itself, so adds and removes through it change this instance.
        /// </summary>
        private IList<WorkflowTask> _tasks = default(IList<WorkflowTask>);
        /// <summary>
        /// 工作流实例当前任务集合。
        /// </summary>
        public IList<WorkflowTask> Tasks
        {
            get
            {
                return _tasks;
            }
            set
            {
                _tasks = value;
            }
        }

        /// <summary>
        /// Holds the template name as a string, not as a reference to a template object.
        /// </summary>
        private string _template = default(string);
        /// <summary>
        /// 工作流模型名称。
        /// </summary>
        public string Template
        {
            get
            {
                return _template;
            }
            set
            {
                _template = value;
            }
        }
    }
}
