/*
 * Describes one node of a string-keyed tree. Parent and Children link the nodes, and Name,
 * Description, Level and Sequence are plain values. Every setter only stores its value, so linking
 * a node one way never updates the other side, and nothing checks Level against the node's real
 * depth.
 */
using System;
using System.Collections.Generic;

namespace Agile.Framework.Entity
{
    /// <summary>
    /// 自关联实体（树）.
    /// </summary>
    [Serializable]
    public abstract class SelfAssociation : EntityBase<string>
    {
        /// <summary>
        /// Starts as null, not an empty list, so a new node has no list to iterate or add to until
        /// one is assigned.
        /// </summary>
        private IList<SelfAssociation> _children = default(IList<SelfAssociation>);
        public IList<SelfAssociation> Children
        {
            get
            {
                return _children;
            }
            set
            {
                _children = value;
            }
        }

        private string _description = default(string);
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
        /// Defaults to 0 and is never derived from Parent, so whoever builds the tree must keep it
        /// matching the depth.
        /// </summary>
        private int _level = default(int);
        public int Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
            }
        }

        private string _name = default(string);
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
        /// Null for a root; setting it does not add this node to the parent's Children.
        /// </summary>
        private SelfAssociation _parent = default(SelfAssociation);
        public SelfAssociation Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        /// <summary>
        /// Defaults to 0, so nodes given no Sequence share the same value.
        /// </summary>
        private int _sequence = default(int);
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
    }
}
