/*
 * Unit tests run the framework's Pager control, the page-to-entity binder, tree-node conversion
 * and the Id-list helpers on inputs built in memory. Pagers and binders are given real ASP.NET
 * Page and control trees. The rendered markup is captured with an HtmlTextWriter over a
 * StringWriter and searched for exact fragments, including the pager's own Chinese labels, so any
 * change to that wording or markup breaks these tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using Agile.Framework.Utility;
using Agile.Framework.Web.UI.Controls;
using Agile.OA.Entity;
using Xunit;

namespace Agile.OA.Tests
{
    public class UtilityTests
    {
        /// <summary>
        /// The pager is added to a fresh Page so that it has a page as its parent. Only the pager's
        /// own markup is written, not the page's.
        /// </summary>
        private static string Render(Pager pager)
        {
            Page page = new Page();
            page.Controls.Add(pager);
            StringWriter writer = new StringWriter();
            pager.RenderControl(new HtmlTextWriter(writer));
            return writer.ToString();
        }

        [Fact]
        public void PagerCountsPagesAndKnowsItsEnds()
        {
            Pager pager = new Pager { PageSize = 10 };
            // 21 rows at 10 per page round up to 3 pages. A new pager starts on page 1 and pages
            // count from 1, so index 3 is the last page.
            pager.Count = 21;
            Assert.Equal(3, pager.PageCount);
            Assert.True(pager.IsFirstPage);
            Assert.False(pager.IsLastPage);
            pager.CurrentPageIndex = 3;
            Assert.True(pager.IsLastPage);
        }

        [Fact]
        public void PagerRaisesThePageAskedFor()
        {
            Pager pager = new Pager();
            object argument = null;
            pager.PageIndexChanged += (sender, e) => argument = e.CommandArgument;
            // The postback argument "4" must reach PageIndexChanged as the number 4. Assert.Equal
            // compares boxed objects here, so the string "4" would fail.
            pager.RaisePostBackEvent("4");
            Assert.Equal(4, argument);
        }

        [Fact]
        public void PagerRendersNothingForOnePage()
        {
            Pager pager = new Pager { PageSize = 10 };
            // Exactly one page of rows, 10 at size 10, renders no table at all.
            pager.Count = 10;
            Assert.DoesNotContain("<table>", Render(pager));
        }

        [Fact]
        public void PagerRendersLinksAroundTheCurrentPage()
        {
            Pager pager = new Pager { PageSize = 10, CurrentPageIndex = 2 };
            // 35 rows at 10 per page give 4 pages. Page 2 shows as bold text instead of a link and
            // as the selected dropdown option, and there is no page 5.
            pager.Count = 35;
            string html = Render(pager);
            Assert.Contains("【第 2 页，共 4 页，每页 10 条记录，共 35 条记录】", html);
            Assert.Contains("首页", html);
            Assert.Contains("末页", html);
            Assert.Contains("<b>2</b>", html);
            Assert.Contains("<option selected=\"selected\" value=\"2\">2</option>", html);
            Assert.DoesNotContain("<b>5</b>", html);
        }

        [Fact]
        public void PagerMovesItsWindowPastTheNavigationCount()
        {
            // 20 pages of one row each, with 5 number links. On page 7 the links run from 4 to 8,
            // with 7 in bold, so 3 and 9 fall outside the window.
            Pager pager = new Pager { PageSize = 1, NavigationCount = 5, CurrentPageIndex = 7 };
            pager.Count = 20;
            string html = Render(pager);
            Assert.Contains("<b>7</b>", html);
            Assert.DoesNotContain(">3</a>", html);
            Assert.Contains(">4</a>", html);
            Assert.Contains(">8</a>", html);
            Assert.DoesNotContain(">9</a>", html);
        }

        [Fact]
        public void TwoPagersOnAPageEachPostTheirOwnDropdown()
        {
            Page page = new Page();
            foreach (string id in new[] { "RolePager", "WorkflowRolePager" })
            {
                Pager pager = new Pager { ID = id, PageSize = 10 };
                pager.Count = 25;
                page.Controls.Add(pager);
            }
            StringWriter writer = new StringWriter();
            page.RenderControl(new HtmlTextWriter(writer));
            string html = writer.ToString();
            // Each dropdown's id is the pager's ID plus "_Pages". Its onchange posts back under
            // that same pager with its own dropdown's value, so the two pagers never read each
            // other's selection.
            Assert.Contains("<select id=\"RolePager_Pages\" onchange=\"__doPostBack('RolePager', document.getElementById('RolePager_Pages').value);\">", html);
            Assert.Contains("<select id=\"WorkflowRolePager_Pages\" onchange=\"__doPostBack('WorkflowRolePager', document.getElementById('WorkflowRolePager_Pages').value);\">", html);
        }

        [Fact]
        public void TreeNodesReachOnlyTheHandlersOfTheirOwnRequest()
        {
            int calls = 0;
            // The handler is subscribed on another thread. Converting a department on this thread
            // must not call it, so NodeAdded subscriptions are expected to reach only the thread
            // that added them.
            PageUtility.NodeAddedEventHandler handler = (sender, e) => calls++;
            Thread other = new Thread(() => PageUtility.NodeAdded += handler);
            other.Start();
            other.Join();
            // The node's Value is the entity's Id.
            TreeNode node = new Page().ConvertToNode(new Department { Id = "D1", Name = "Sales" }, true);
            Assert.Equal("D1", node.Value);
            Assert.Equal(0, calls);
        }

        private static Page DepartmentPage()
        {
            // The controls sit inside a Panel and are named after Department properties, so the
            // binder has to search nested controls by ID. The Parent list's values are department
            // Ids.
            Page page = new Page();
            Control panel = new Panel();
            page.Controls.Add(panel);
            panel.Controls.Add(new HiddenField { ID = "Id" });
            panel.Controls.Add(new TextBox { ID = "Name" });
            panel.Controls.Add(new TextBox { ID = "Sequence" });
            DropDownList parent = new DropDownList { ID = "Parent" };
            parent.Items.Add(new ListItem("Root", "Agile.OA"));
            parent.Items.Add(new ListItem("Other", "Other"));
            panel.Controls.Add(parent);
            return page;
        }

        [Fact]
        public void BinderFillsNestedControlsFromAnEntity()
        {
            Page page = DepartmentPage();
            Department department = new Department { Id = "D1", Name = "Sales", Sequence = 3 };
            department.Parent = new Department { Id = "Other" };
            // A reference property such as Parent is bound through its Id, which selects "Other"
            // in the list. Sequence is written as text. Binding null clears the text boxes.
            page.BindToControls<Department, string>(department);
            Assert.Equal("D1", ((HiddenField)page.FindControl("Id")).Value);
            Assert.Equal("Sales", ((TextBox)page.FindControl("Name")).Text);
            Assert.Equal("3", ((TextBox)page.FindControl("Sequence")).Text);
            Assert.Equal("Other", ((DropDownList)page.FindControl("Parent")).SelectedValue);

            page.BindToControls<Department, string>(null);
            Assert.Equal("", ((TextBox)page.FindControl("Name")).Text);
        }

        [Fact]
        public void BinderReadsControlsBackIntoAnEntity()
        {
            Page page = DepartmentPage();
            ((TextBox)page.FindControl("Name")).Text = "Support";
            ((TextBox)page.FindControl("Sequence")).Text = "7";
            // No item is selected in Parent, so DropDownList reports its first item, "Agile.OA",
            // and Parent keeps that Id. "7" is parsed back into the int Sequence.
            Department department = new Department { Parent = new Department { Id = "Agile.OA" } };
            page.BindToEntity<Department, string>(department, "|");
            Assert.Equal("Support", department.Name);
            Assert.Equal(7, department.Sequence);
            Assert.Equal("Agile.OA", department.Parent.Id);
        }

        [Fact]
        public void ConverterSplitsMergesAndRemovesIds()
        {
            // RemoveEmptyEntries drops the empty piece between the two bars, and Split<int> parses
            // each piece into an int.
            IList<string> ids = "a||b|c".Split<string>(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[] { "a", "b", "c" }, ids);
            Assert.Equal(new[] { 1, 2 }, "1|2".Split<int>(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries));

            IList<string> users = new List<string> { "a", "x" };
            // Merge appends only Ids not yet present and keeps the existing order, so "a" is not
            // repeated. Remove drops the listed Ids and ignores "z", which is absent.
            users.Merge(ids);
            Assert.Equal(new[] { "a", "x", "b", "c" }, users);
            users.Remove(new List<string> { "x", "c", "z" });
            Assert.Equal(new[] { "a", "b" }, users);
            Assert.Equal("a|b", users.Join("|"));
        }
    }
}
