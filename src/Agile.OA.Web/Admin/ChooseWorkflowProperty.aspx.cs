/*
 * Fills a workflow-property picker on first load from query-string values: name and description
 * text, a checkbox tree of departments and their users, and a list of workflow controls.
 * PageUtility.ConvertToNode builds the tree while the static NodeAdded handler adds users under
 * each department node and rewrites node values into "id,text,kind" form. Preselected permissions
 * are then matched against those rewritten values, and each bound control row gets its dropdown
 * preselected from the "Controls" value.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Agile.Framework.Service;
using Agile.OA.Contract;
using Agile.Framework.Entity;
using Agile.OA.Entity;
using Agile.Framework.Utility;

namespace Agile.OA.Web.Admin
{
    public partial class ChooseWorkflowProperty : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // A literal "undefined" query value is shown as an empty box.
                Name.Text = Request.QueryString["Name"] == "undefined" ? "" : Request.QueryString["Name"];
                Description.Text = Request.QueryString["Description"] == "undefined" ? "" : Request.QueryString["Description"];

                // Removing before adding keeps the static event from holding a second
                // subscription, and the removal after the tree is built limits the handler to this
                // one conversion.
                PageUtility.NodeAdded -= PageUtility_NodeAdded;
                PageUtility.NodeAdded += new PageUtility.NodeAddedEventHandler(PageUtility_NodeAdded);

                Permissions.Nodes.Clear();

                TreeNode department = new TreeNode("部门", "Department");
                department.ChildNodes.Add(PageUtility.ConvertToNode(this,
                                                                    ServiceContainer.GetService<IDepartmentService>().GetDepartment(),
                                                                    true));
                Permissions.Nodes.Add(department);
                PageUtility.NodeAdded -= PageUtility_NodeAdded;

                string permissions = Request.QueryString["Permissions"];
                if (!String.IsNullOrEmpty(permissions))
                {
                    // Entries are compared by exact value, so each must match the form the handler
                    // writes, such as "42,Admin,User"; entries with no matching node are ignored.
                    foreach (string permission in permissions.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        TreeNode node = PageUtility.FindNode(Permissions, permission, SearchOption.Equal);
                        if (node != null)
                        {
                            node.Checked = true;
                        }
                    }
                }

                Controls.DataSource = ServiceContainer.GetService<IWorkflowService>().GetWorkflowControls(Request.QueryString["Template"]);
                Controls.DataBind();
            }
        }

        /// <summary>
        /// Runs once for each node added during conversion. The user lookup needs the department's
        /// raw value, so it must happen before the node's own value is rewritten at the end.
        /// </summary>
        protected static void PageUtility_NodeAdded(object sender, NodeEventArgs e)
        {
            IList<User> users = ServiceContainer.GetService<IDepartmentService>().GetUsers(e.Node.Value);
            foreach (User user in users)
            {
                TreeNode node = new TreeNode(user.Name, user.Id);
                node.Value = String.Format("{0},{1},{2}", node.Value, node.Text, "User");
                node.ToolTip = node.Value;
                node.ImageUrl = "~/Images/User.gif";
                node.SelectAction = TreeNodeSelectAction.Select;
                node.ShowCheckBox = true;
                node.Expanded = false;
                e.Node.ChildNodes.Add(node);
            }
            e.Node.Value = String.Format("{0},{1},{2}", e.Node.Value, e.Node.Text, "Department");
            e.Node.ToolTip = e.Node.Value;
            e.Node.ImageUrl = "~/Images/Department.gif";
        }

        protected void Controls_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.ItemType == ListViewItemType.DataItem)
            {
                Label name = e.Item.FindControl("ControlName") as Label;
                if (name != null)
                {
                    DropDownList attribute = e.Item.FindControl("ControlAttribute") as DropDownList;
                    if (attribute != null)
                    {
                        // Gets an empty string when no entry names this control.
                        attribute.SelectedValue = GetAttribute(name.Text);
                    }
                }
            }
        }

        #region private functions

        /// <summary>
        /// Reads "Controls" as "|"-separated entries of three comma-separated parts and returns the
        /// third part of the first entry whose first part equals name. For example,
        /// "Title,x,ReadOnly|Body,y,Edit" with name "Body" gives "Edit". Empty parts are dropped,
        /// so "Body,,Edit" has two parts and is skipped.
        /// </summary>
        private string GetAttribute(string name)
        {
            string values = "";

            string attributes = Request.QueryString["Controls"];
            if (!String.IsNullOrEmpty(attributes))
            {
                foreach (string attribute in attributes.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = attribute.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 3 && parts[0] == name)
                    {
                        values = parts[2];
                        break;
                    }
                }
            }

            return values;
        }

        #endregion
    }
}
