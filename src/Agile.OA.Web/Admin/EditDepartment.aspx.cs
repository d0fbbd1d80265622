/*
 * Edits the department tree. The tree is rebuilt from the department hierarchy, and the form shows
 * the selected department together with a dropdown of possible parents. Adding opens a blank form
 * under the selected node. Saving binds the form onto a new or loaded Department, sets its parent
 * from the dropdown, stores it, and rebuilds the tree around the saved id. Deleting removes every
 * id listed in the Ids hidden field. The fixed value "Agile.OA" is used both as the tree value
 * looked up on first load and as the default parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Agile.Framework.Entity;
using Agile.Framework.Service;
using Agile.Framework.Utility;
using Agile.OA.Contract;
using Agile.OA.Entity;

namespace Agile.OA.Web.Admin
{
    /// <summary>
    /// 定义：编辑组织机构
    /// </summary>
    public partial class EditDepartment : Page
    {
        /// <summary>
        /// 页面载入
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Rebuilds the tree and, if a node with the value "Agile.OA" exists, loads it into
                // the form.
                RefreshDepartments("Agile.OA");
            }
        }

        /// <summary>
        /// 组织机构管理选择修改
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void Departments_SelectedNodeChanged(object sender, EventArgs e)
        {
            RefreshDepartment(Departments.SelectedValue, "Agile.OA");
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void Add_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                // An empty id loads no department, so the form shows no record, with the selected
                // tree node preselected as its parent.
                RefreshDepartment("", Departments.SelectedValue);
            }
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void Delete_Click(object sender, EventArgs e)
        {
            if (IsValid && !string.IsNullOrEmpty(Ids.Value))
            {
                // Ids holds "|"-separated ids, split with empty entries dropped, so "a||b|"
                // removes a and b. Ids is then cleared so a later click does not delete the same
                // set again.
                ServiceContainer.GetService<IDepartmentService>().RemoveDepartments(Ids.Value.Split<string>(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries));
                Ids.Value = "";
                RefreshDepartments("Agile.OA");
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void Save_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                // SaveDepartment returns the saved department's id. RefreshDepartments uses it to
                // find and reload that node in the rebuilt tree.
                RefreshDepartments(SaveDepartment());
            }
        }

        /// <summary>
        /// 保存并添加
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        protected void SaveAdd_Click(object sender, EventArgs e)
        {
            if (IsValid)
            {
                SaveDepartment();
                // The tree is rebuilt keeping the current selection, and a blank form is then
                // opened with that node as parent, ready for the next entry.
                RefreshDepartments(Departments.SelectedValue);
                RefreshDepartment("", Departments.SelectedValue);
            }
        }

        /// <summary>
        /// 刷新组织机构
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="parentId">父级标识</param>
        private void RefreshDepartment(string id, string parentId)
        {
            Department department = null;
            IDepartmentService service = ServiceContainer.GetService<IDepartmentService>();
            if (!string.IsNullOrEmpty(id))
            {
                department = service.GetDepartment(id);
            }
            Parent.Items.Clear();
            // The parent list is rebuilt on every call, with the edited id and '—' passed to
            // ConvertToItems, before the parent value is selected.
            Parent.Items.AddRange(this.ConvertToItems(service.GetDepartment(), id, '—').ToArray());
            Parent.SelectedValue = parentId;

            BinderUtility.BindToControls<Department, string>(this, department);

            // SaveAdd is hidden when the id equals the parent id. For example, RefreshDepartments
            // calls this with a node value and "Agile.OA", so the button is hidden when the
            // "Agile.OA" node itself is shown.
            SaveAdd.Visible = (id != parentId);
        }

        /// <summary>
        /// 刷新组织机构
        /// </summary>
        /// <param name="id">标识</param>
        private void RefreshDepartments(string id)
        {
            Departments.Nodes.Clear();
            Departments.Nodes.Add(this.ConvertToNode(ServiceContainer.GetService<IDepartmentService>().GetDepartment(), true));

            // The exact-match search returns null when the id is not in the rebuilt tree, and then
            // the form is left unchanged.
            TreeNode node = Departments.FindNode(id, SearchOption.Equal);
            if (node != null)
            {
                RefreshDepartment(node.Value, "Agile.OA");
            }
        }

        /// <summary>
        /// 保存组织机构
        /// </summary>
        private string SaveDepartment()
        {
            Department department = new Department();
            IDepartmentService service = ServiceContainer.GetService<IDepartmentService>();
            // A non-empty hidden Id means an existing record is loaded and updated. Otherwise the
            // new Department created above is filled in.
            if (!string.IsNullOrEmpty(Id.Value))
            {
                department = service.GetDepartment(Id.Value);
            }

            BinderUtility.BindToEntity<Department, string>(this, department, "|");
            // Parent is assigned after binding, so the department looked up from the dropdown
            // value is what gets saved.
            department.Parent = service.GetDepartment(Parent.SelectedValue);

            service.SaveDepartment(department);

            return department.Id;
        }
    }
}
