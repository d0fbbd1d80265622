/*
 * Department entity that adds a list of User objects to its base; the list starts null and nothing
 * here creates it, so callers must assign it before adding members.
 */
using System;
using System.Collections.Generic;
using Agile.Framework.Entity;

namespace Agile.OA.Entity
{
    /// <summary>
    /// 部门实体类。
    /// </summary>
    [Serializable]
    public class Department : SelfAssociation
    {
        private IList<User> _users = default(IList<User>);
        /// <summary>
        /// 用户集合。
        /// </summary>
        public IList<User> Users
        {
            get
            {
                return _users;
            }
            set
            {
                _users = value;
            }
        }
    }
}
