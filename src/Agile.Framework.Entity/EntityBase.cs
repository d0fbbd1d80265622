/*
 * Gives each entity a key of type K held in a plain field; a new entity's key is default(K), such
 * as null for a string key.
 */
using System;

namespace Agile.Framework.Entity
{
    /// <summary>
    /// 实体基类.
    /// </summary>
    /// <typeparam name="K">主键类型.</typeparam>
    [Serializable]
    public abstract class EntityBase<K> : IEntity<K>
    {
        private K _id = default(K);
        public K Id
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
    }
}
