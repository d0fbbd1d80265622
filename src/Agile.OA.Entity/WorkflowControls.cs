using System;
using System.Collections.Generic;

namespace Agile.OA.Entity {
    /// <summary>
    /// 工作流控件集合类。
    /// </summary>
    [Serializable]
    public class WorkflowControls : List<WorkflowControl> {
    }
}
