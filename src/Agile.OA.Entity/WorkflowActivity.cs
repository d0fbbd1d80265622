/*
 * Workflow activity stored as an Id plus an opaque byte array, with no other state.
 */
using System;
using Agile.Framework.Entity;

namespace Agile.OA.Entity
{
    ///<summary>
    ///The activity of the Workflow
    ///</summary>
    [Serializable]
    public class WorkflowActivity : IEntity<string>
    {
        #region Property

        /// <summary>
        /// Content starts null. The getter returns the same array it was given, so writes into that
        /// array change the entity's content.
        /// </summary>
        private byte[] _content = null;
        public byte[] Content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
            }
        }

        private string _id = default(string);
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
		
        #endregion
    }
}
