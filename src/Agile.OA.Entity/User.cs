/*
 * User entity that is also a .NET identity: by implementing IIdentity it can be passed to code
 * that reads AuthenticationType, IsAuthenticated and Name. Its other properties carry profile
 * data, a department link and role lists. Every property is a plain field with a getter and
 * setter, with no validation or derived values. Reference fields start null, the bool starts false
 * and the int starts 0, so an unset User reports itself as not authenticated and has no name.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using Agile.Framework.Entity;

namespace Agile.OA.Entity
{
    /// <summary>
    ///用户实体类。
    /// </summary>
    [Serializable]
    public class User :EntityBase<string> , IIdentity
    {
        /// <summary>
        /// Part of IIdentity; it stays null until set, because nothing in this class fills it in.
        /// </summary>
        private string _authenticationType = default(string);
        /// <summary>
        /// The type of authentication used to identify the user.
        /// </summary>
        public string AuthenticationType
        {
            get
            {
                return _authenticationType;
            }
            set
            {
                _authenticationType = value;
            }
        }

        /// <summary>
        /// Points to the owning Department. Setting it does not add this user to that Department's
        /// Users list, so both sides must be updated together.
        /// </summary>
        private Department _department = default(Department);
        /// <summary>
        /// 部门。
        /// </summary>
        public Department Department
        {
            get
            {
                return _department;
            }
            set
            {
                _department = value;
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

        private string _duty = default(string);
        /// <summary>
        /// 职务。
        /// </summary>
        public string Duty
        {
            get
            {
                return _duty;
            }
            set
            {
                _duty = value;
            }
        }

        private string _email = default(string);
        /// <summary>
        /// 电子邮箱。
        /// </summary>
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
            }
        }

        /// <summary>
        /// Backs IIdentity.IsAuthenticated and can be written freely, so it reports whatever the
        /// caller last stored; a new User reads false.
        /// </summary>
        private bool _isAuthenticated = default(bool);
        /// <summary>
        /// 返回一个值，该值标明用户是否已使用其标识进行身份验证。
        /// </summary>
        public bool IsAuthenticated
        {
            get
            {
                return _isAuthenticated;
            }
            set
            {
                _isAuthenticated = value;
            }
        }

        /// <summary>
        /// The same value is both the person's name and IIdentity.Name, so changing it also changes
        /// the identity name that any IIdentity consumer sees.
        /// </summary>
        private string _name = default(string);
        /// <summary>
        /// 姓名。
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

        private string _nickname = default(string);
        /// <summary>
        /// 昵称。
        /// </summary>
        public string Nickname
        {
            get
            {
                return _nickname;
            }
            set
            {
                _nickname = value;
            }
        }

        private string _password = default(string);
        /// <summary>
        /// 密码。
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        /// <summary>
        /// Roles and WorkflowRoles hold identifier strings rather than Role objects, and both start
        /// null. An empty list and a null list are different states.
        /// </summary>
        private IList<string> _roles = default(IList<string>);
        /// <summary>
        /// 角色集合。
        /// </summary>
        public IList<string> Roles
        {
            get
            {
                return _roles;
            }
            set
            {
                _roles = value;
            }
        }

        /// <summary>
        /// Sort key with no range check. A new User has 0, so users whose key was never set tie at
        /// the front of an ascending sort.
        /// </summary>
        private int _sequence = default(int);
        /// <summary>
        /// 排序编号。
        /// </summary>
        public int Sequence
        {
            get
            {
                return _sequence;
            }
            set
            {
                _sequence = value;
            }
        }

        private string _sex = default(string);
        /// <summary>
        /// 性别。
        /// </summary>
        public string Sex
        {
            get
            {
                return _sex;
            }
            set
            {
                _sex = value;
            }
        }

        private IList<string> _workflowRoles = default(IList<string>);
        /// <summary>
        /// 工作流角色集合。
        /// </summary>
        public IList<string> WorkflowRoles
        {
            get
            {
                return _workflowRoles;
            }
            set
            {
                _workflowRoles = value;
            }
        }
    }
}
