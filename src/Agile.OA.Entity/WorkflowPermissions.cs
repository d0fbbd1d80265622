using System;
using System.Collections.Generic;

namespace Agile.OA.Entity
{
    ///<summary>
    /// The collection of the Workflow Permission class.
    ///</summary>
    [Serializable]
    public class WorkflowPermissions : List<WorkflowPermission>
    {
    }
}
