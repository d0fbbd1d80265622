using System;
using Agile.Framework.Entity;

namespace Agile.OA.Entity
{
    /// <summary>
    /// 工作流角色实体类。
    /// </summary>
    [Serializable]
    public class WorkflowRole : Role
    {
    }
}
