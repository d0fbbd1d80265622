/*
 * Role entity that adds a name, a description and a list of member references to its base. Every
 * field starts null, and the setters store what they are given with no checks.
 */
using System;
using System.Collections.Generic;
using Agile.Framework.Entity;

namespace Agile.OA.Entity
{
    /// <summary>
    /// 角色实体类。
    /// </summary>
    [Serializable]
    public class Role : EntityBase<string>
    {
        #region 属性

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

        /// <summary>
        /// Members are held as strings rather than as User objects as in Department. Nothing here
        /// keeps this list in step with User.Roles on the other side.
        /// </summary>
        private IList<string> _users = default(IList<string>);
        /// <summary>
        /// 用户集合。
        /// </summary>
        public IList<string> Users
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
        #endregion
    }
}
