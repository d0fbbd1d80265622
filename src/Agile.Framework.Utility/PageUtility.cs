/*
 * Builds Web Forms list items and tree nodes from a self-referencing hierarchy of SelfAssociation
 * items, and finds nodes in a TreeView. ConvertToItems flattens the hierarchy into indented list
 * entries in depth-first order. ConvertToNode builds a matching TreeNode tree and raises NodeAdded
 * for each node it creates, so subscribers can adjust nodes. FindNode selects a matching node and
 * expands the path to it.
 */
using Agile.Framework.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Agile.Framework.Utility
{
    public static class PageUtility
    {
        #region Static Events

        /// <summary>
        /// ThreadStatic on the backing field gives each thread its own handler list, so a handler
        /// attached on one thread is not raised for nodes built on another.
        /// </summary>
        [field: ThreadStatic]
        public static event NodeAddedEventHandler NodeAdded;

        #endregion

        #region Static Methods

        /// <summary>
        /// The item whose Id equals id is skipped together with its whole subtree, so neither it
        /// nor any of its descendants appear in the result.
        /// </summary>
        public static List<ListItem> ConvertToItems(this Page page, SelfAssociation selfAssociation, string id, char filler)
        {
            List<ListItem> listItems = new List<ListItem>();

            if (selfAssociation != null && selfAssociation.Id != id)
            {
                ListItem item = new ListItem();

                // Pads by Level fill characters, e.g. name "Sales" at level 2 with filler '-'
                // gives length 7 and the text "--Sales".
                int maxLength = selfAssociation.Name.Length + selfAssociation.Level;

                item.Text = selfAssociation.Name.PadLeft(maxLength, filler);
                item.Value = selfAssociation.Id;

                listItems.Add(item);

                var children = selfAssociation.Children;

                if (children != null)
                {
                    foreach (var child in children)
                    {
                        listItems.AddRange(page.ConvertToItems(child, id, filler));
                    }
                }
            }

            return listItems;
        }

        public static TreeNode ConvertToNode(this Page page, SelfAssociation selfAssociation, bool showCheckBox)
        {
            var node = new TreeNode(selfAssociation.Name, selfAssociation.Id);
            node.ToolTip = selfAssociation.Id;
            node.SelectAction = TreeNodeSelectAction.Select;
            node.ShowCheckBox = showCheckBox;
            node.Expanded = false;

            var children = selfAssociation.Children;

            if (children != null)
            {
                foreach (var child in children)
                {
                    node.ChildNodes.Add(page.ConvertToNode(child, showCheckBox));
                }
            }

            // Raised after all children are converted and attached, so handlers run child-first
            // and each sees a node with its complete ChildNodes. The sender is null.
            OnNodeAdded(new NodeEventArgs(node, selfAssociation));

            return node;
        }

        /// <summary>
        /// Depth-first, pre-order search that stops at the first match. The match is expanded and
        /// selected, and each ancestor is expanded on the way back; other nodes are left as they
        /// are. Like is a case-sensitive substring test on Value. Returns null when nothing
        /// matches.
        /// </summary>
        private static TreeNode FindNode(TreeNodeCollection nodes, string value, SearchOption searchOption)
        {
            TreeNode currentNode = null;

            foreach (TreeNode node in nodes)
            {
                if (searchOption == SearchOption.Equal && node.Value == value ||
                   searchOption == SearchOption.Like && node.Value.Contains(value))
                {
                    node.Expanded = true;
                    node.Selected = true;
                    currentNode = node;
                    break;
                }
                else
                {
                    currentNode = FindNode(node.ChildNodes, value, searchOption);

                    if (currentNode != null)
                    {
                        node.Expanded = true;
                        break;
                    }
                }
            }

            return currentNode;
        }

        public static TreeNode FindNode(this TreeView treeView, string value, SearchOption searchOption)
        {
            return FindNode(treeView.Nodes, value, searchOption);
        }

        private static void OnNodeAdded(NodeEventArgs e)
        {
            if (NodeAdded != null)
            {
                NodeAdded(null, e);
            }
        }

        #endregion

        #region Nested Types

        public delegate void NodeAddedEventHandler(object sender, NodeEventArgs e);

        #endregion
    }

    /// <summary>
    /// Carries the built tree node together with the source item it came from.
    /// </summary>
    public class NodeEventArgs : EventArgs
    {
        #region Instance Properties

        public SelfAssociation DataItem
        {
            get;
            set;
        }

        public TreeNode Node
        {
            get;
            set;
        }

        #endregion

        #region Constructors

        public NodeEventArgs(TreeNode node, SelfAssociation dataItem)
        {
            this.Node = node;
            this.DataItem = dataItem;
        }

        #endregion
    }
}
