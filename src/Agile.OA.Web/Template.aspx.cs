/*
 * Renders a workflow form whose fields are dynamic controls listed by the workflow service for the
 * instance named in the InstanceId query string. On first load, RefreshControls copies each stored
 * value into the matching control and makes it editable, read-only or hidden, and
 * Session["Controls"] is then cleared. On every postback, FindControls reads the current values
 * back into a dictionary keyed by control ID and stores it in Session["Controls"]. Both methods
 * look controls up by the stored name and handle the same eight control types. Both skip names
 * that match no WebControl and types they do not know.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using Agile.Framework.Service;
using Agile.OA.Contract;
using Agile.OA.Entity;

namespace Agile.OA.Web
{
    /// <summary>
    /// 工作流模板。
    /// </summary>
    public class Template : Page
    {
        public override string StyleSheetTheme
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// 初次载入时，查找指定工作流实例中所有动态控件，然后为它们赋值。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>因为ASP.Net表单载入时自动恢复保持的动态HTML空间，所以不需要再为它们赋值。</remarks>
        protected void Page_Load(object sender, EventArgs e)
        {
            Guid instanceId;
            // An absent or malformed InstanceId leaves instanceId as Guid.Empty.
            Guid.TryParse(Request.QueryString["InstanceId"], out instanceId);
            if (!IsPostBack)
            {
                // With Guid.Empty no lookup is made, so the controls keep the state given by the
                // page markup.
                if (instanceId != Guid.Empty)
                {
                    RefreshControls(instanceId);
                }
                // Session["Controls"] is reset on first load so a dictionary saved by an earlier
                // postback in the same session is not left behind.
                Session["Controls"] = null;
            }
            else
            {
                // This runs in Page_Load of a postback, after posted values have been loaded into
                // the existing controls, so the dictionary holds what the user entered.
                // FindControls is called even when instanceId is Guid.Empty.
                Session["Controls"] = FindControls(instanceId);
            }
        }

        /// <summary>
        /// 查找当前文档中的动态控件，将已经输入的数据附加在相关文本框中。
        /// </summary>
        /// <remarks>因为ASP.Net窗体回发回来的时候会自动恢复已经输入的内容，所以需要将它动态显示到页面中。</remarks>
        private IDictionary<string, string> FindControls(Guid instanceId)
        {
            // Keys are control IDs and values are strings; Dictionary.Add throws ArgumentException
            // if two workflow controls resolve to the same control ID.
            var controls = new Dictionary<string, string>();
            IList<WorkflowControl> workflowControls = ServiceContainer.GetService<IWorkflowService>().GetWorkflowControls(instanceId);
            foreach (WorkflowControl workflowControl in workflowControls)
            {
                // FindControl searches the page's naming container by ID; a name that matches
                // nothing, or a control that is not a WebControl, is skipped.
                var webControl = FindControl(workflowControl.Name) as System.Web.UI.WebControls.WebControl;
                if (webControl != null)
                {
                    // Type is compared exactly, in lower case as written, such as "asp:textbox";
                    // other spellings fall to the default branch.
                    switch (workflowControl.Type)
                    {
                        case "asp:calendar":
                            var calendar = webControl as System.Web.UI.WebControls.Calendar;
                            if (calendar != null)
                            {
                                // SelectedDate.ToString uses the current culture's format; a
                                // calendar with no date picked yields DateTime.MinValue.
                                controls.Add(calendar.ID, calendar.SelectedDate.ToString());
                            }
                            break;
                        case "asp:checkbox":
                            var checkbox = webControl as System.Web.UI.WebControls.CheckBox;
                            if (checkbox != null)
                            {
                                // Checked is stored as "True" or "False", the form that bool.Parse
                                // accepts in RefreshControls.
                                controls.Add(checkbox.ID, checkbox.Checked.ToString());
                            }
                            break;
                        case "asp:checkboxlist":
                            var checkboxlist = webControl as System.Web.UI.WebControls.CheckBoxList;
                            if (checkboxlist != null)
                            {
                                // Selected values are joined with a full-width comma '，', the same
                                // separator RefreshControls splits on.
                                var sb = new System.Text.StringBuilder();
                                foreach (System.Web.UI.WebControls.ListItem item in checkboxlist.Items)
                                {
                                    if (item.Selected)
                                    {
                                        sb.AppendFormat("{0}，", item.Value);
                                    }
                                }
                                if (sb.Length > 0)
                                {
                                    // The last character, a trailing separator, is cut off:
                                    // selecting "A" and "B" builds "A，B，" and stores "A，B". When
                                    // nothing is selected, no entry is added at all.
                                    controls.Add(checkboxlist.ID, sb.ToString(0, sb.Length - 1));
                                }
                            }
                            break;
                        case "asp:dropdownlist":
                            var dropdownlist = webControl as System.Web.UI.WebControls.DropDownList;
                            if (dropdownlist != null)
                            {
                                controls.Add(dropdownlist.ID, dropdownlist.SelectedValue);
                            }
                            break;
                        case "asp:listbox":
                            var listbox = webControl as System.Web.UI.WebControls.ListBox;
                            if (listbox != null)
                            {
                                // For a ListBox only the first selected item's value is stored,
                                // even when several are selected.
                                controls.Add(listbox.ID, listbox.SelectedValue);
                            }
                            break;
                        case "asp:radiobutton":
                            var radiobutton = webControl as System.Web.UI.WebControls.RadioButton;
                            if (radiobutton != null)
                            {
                                // Only Checked is kept, not the group, so each radio button gets
                                // its own entry.
                                controls.Add(radiobutton.ID, radiobutton.Checked.ToString());
                            }
                            break;
                        case "asp:radiobuttonlist":
                            var radiobuttonlist = webControl as System.Web.UI.WebControls.RadioButtonList;
                            if (radiobuttonlist != null)
                            {
                                controls.Add(radiobuttonlist.ID, radiobuttonlist.SelectedValue);
                            }
                            break;
                        case "asp:textbox":
                            var textbox = webControl as System.Web.UI.WebControls.TextBox;
                            if (textbox != null)
                            {
                                controls.Add(textbox.ID, textbox.Text);
                            }
                            break;
                        default:
                            // continue moves on to the next workflow control without storing
                            // anything for an unknown type.
                            continue;
                    }
                }
            }
            return controls;
        }

        private void RefreshControls(Guid instanceId)
        {
            // The same control list as in FindControls drives this method, but data flows the
            // other way: the stored Text goes into the control, and Attribute decides the
            // control's state.
            IList<WorkflowControl> workflowControls = ServiceContainer.GetService<IWorkflowService>().GetWorkflowControls(instanceId);
            foreach (WorkflowControl workflowControl in workflowControls)
            {
                // As in FindControls, the stored name is used as a control ID, and a match that is
                // not a WebControl is ignored.
                var webControl = FindControl(workflowControl.Name) as System.Web.UI.WebControls.WebControl;
                if (webControl != null)
                {
                    switch (workflowControl.Type)
                    {
                        case "asp:calendar":
                            var calendar = webControl as System.Web.UI.WebControls.Calendar;
                            if (calendar != null)
                            {
                                // DateTime.Parse throws FormatException when Text is not a date
                                // the current culture accepts, which aborts the rest of the loop
                                // and the page load.
                                calendar.SelectedDate = DateTime.Parse(workflowControl.Text);
                                // Attribute "Read" disables the control and "Write" enables it;
                                // any other value sets Visible, false for "Hide" and true
                                // otherwise. Read and Write leave Visible untouched, and the other
                                // values leave Enabled untouched. The same three-way rule repeats
                                // for every type below.
                                if (workflowControl.Attribute == "Read")
                                {
                                    calendar.Enabled = false;
                                }
                                else if (workflowControl.Attribute == "Write")
                                {
                                    calendar.Enabled = true;
                                }
                                else
                                {
                                    calendar.Visible = !(workflowControl.Attribute == "Hide");
                                }
                            }
                            break;
                        case "asp:checkbox":
                            var checkbox = webControl as System.Web.UI.WebControls.CheckBox;
                            if (checkbox != null)
                            {
                                // bool.Parse accepts only "True" or "False", in any case, and
                                // throws on null or any other text.
                                checkbox.Checked = bool.Parse(workflowControl.Text);
                                if (workflowControl.Attribute == "Read")
                                {
                                    checkbox.Enabled = false;
                                }
                                else if (workflowControl.Attribute == "Write")
                                {
                                    checkbox.Enabled = true;
                                }
                                else
                                {
                                    checkbox.Visible = !(workflowControl.Attribute == "Hide");
                                }
                            }
                            break;
                        case "asp:checkboxlist":
                            var checkboxlist = webControl as System.Web.UI.WebControls.CheckBoxList;
                            if (checkboxlist != null)
                            {
                                var list = new List<string>();
                                // Text is split on the full-width comma that FindControls writes,
                                // and empty pieces are dropped, so "A，，B，" gives "A" and "B".
                                string[] s = workflowControl.Text.Split(new[] { '，' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string str in s)
                                {
                                    list.Add(str);
                                }
                                foreach (System.Web.UI.WebControls.ListItem item in checkboxlist.Items)
                                {
                                    // Every item is assigned, so items whose values are absent
                                    // from Text are cleared rather than left as the markup set
                                    // them.
                                    item.Selected = list.Contains(item.Value);
                                }
                                if (workflowControl.Attribute == "Read")
                                {
                                    checkboxlist.Enabled = false;
                                }
                                else if (workflowControl.Attribute == "Write")
                                {
                                    checkboxlist.Enabled = true;
                                }
                                else
                                {
                                    checkboxlist.Visible = !(workflowControl.Attribute == "Hide");
                                }
                            }
                            break;
                        case "asp:dropdownlist":
                            var dropdownlist = webControl as System.Web.UI.WebControls.DropDownList;
                            if (dropdownlist != null)
                            {
                                // Text is matched against the item values to pick the selected
                                // item.
                                dropdownlist.SelectedValue = workflowControl.Text;
                                if (workflowControl.Attribute == "Read")
                                {
                                    dropdownlist.Enabled = false;
                                }
                                else if (workflowControl.Attribute == "Write")
                                {
                                    dropdownlist.Enabled = true;
                                }
                                else
                                {
                                    dropdownlist.Visible = !(workflowControl.Attribute == "Hide");
                                }
                            }
                            break;
                        case "asp:listbox":
                            var listbox = webControl as System.Web.UI.WebControls.ListBox;
                            if (listbox != null)
                            {
                                // Only one item can be chosen this way, matching FindControls,
                                // which stores a single value for a list box.
                                listbox.SelectedValue = workflowControl.Text;
                                if (workflowControl.Attribute == "Read")
                                {
                                    listbox.Enabled = false;
                                }
                                else if (workflowControl.Attribute == "Write")
                                {
                                    listbox.Enabled = true;
                                }
                                else
                                {
                                    listbox.Visible = !(workflowControl.Attribute == "Hide");
                                }
                            }
                            break;
                        case "asp:radiobutton":
                            var radiobutton = webControl as System.Web.UI.WebControls.RadioButton;
                            if (radiobutton != null)
                            {
                                // Each radio button has its own stored value, so a group is
                                // restored by setting each button in turn.
                                radiobutton.Checked = bool.Parse(workflowControl.Text);
                                if (workflowControl.Attribute == "Read")
                                {
                                    radiobutton.Enabled = false;
                                }
                                else if (workflowControl.Attribute == "Write")
                                {
                                    radiobutton.Enabled = true;
                                }
                                else
                                {
                                    radiobutton.Visible = !(workflowControl.Attribute == "Hide");
                                }
                            }
                            break;
                        case "asp:radiobuttonlist":
                            var radiobuttonlist = webControl as System.Web.UI.WebControls.RadioButtonList;
                            if (radiobuttonlist != null)
                            {
                                // Text is expected to hold one item's value, the same single value
                                // that FindControls stores for this type.
                                radiobuttonlist.SelectedValue = workflowControl.Text;
                                if (workflowControl.Attribute == "Read")
                                {
                                    radiobuttonlist.Enabled = false;
                                }
                                else if (workflowControl.Attribute == "Write")
                                {
                                    radiobuttonlist.Enabled = true;
                                }
                                else
                                {
                                    radiobuttonlist.Visible = !(workflowControl.Attribute == "Hide");
                                }
                            }
                            break;
                        case "asp:textbox":
                            var textbox = webControl as System.Web.UI.WebControls.TextBox;
                            if (textbox != null)
                            {
                                // Text is copied as is. A text box disabled by "Read" still shows
                                // the text, but browsers do not post back the values of disabled
                                // inputs.
                                textbox.Text = workflowControl.Text;
                                if (workflowControl.Attribute == "Read")
                                {
                                    textbox.Enabled = false;
                                }
                                else if (workflowControl.Attribute == "Write")
                                {
                                    textbox.Enabled = true;
                                }
                                else
                                {
                                    textbox.Visible = !(workflowControl.Attribute == "Hide");
                                }
                            }
                            break;
                        default:
                            continue;
                    }
                }
            }
        }      
    }
}
