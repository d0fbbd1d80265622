using System;
using Agile.Framework.Entity;

namespace Agile.OA.Entity
{
    ///<summary>
    /// This is the Permission of Workflow.
    ///</summary>
    [Serializable]
    public class WorkflowPermission : IEntity<string>
    {
        #region Property

        /// <summary>
        /// Id, Name and Type start explicitly at null, which is the same as the default used
        /// elsewhere.
        /// </summary>
        private string _id = null;

        /// <summary>
        /// Id of workflow permission.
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
        private string _name = null;

        /// <summary>
        /// Name of workflow permission.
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
        /// Back-reference to a task. WorkflowTask has no permissions list, so this is the only link
        /// between the two.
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
        /// <summary>
        /// Unconstrained string. No set of permission types is enforced here.
        /// </summary>
        private string _type= null;

        /// <summary>
        /// Type of workflow permission.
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
        #endregion
    }
}
