/*
 * End-to-end tests against the running site, each on its own Browser signed in as admin. Each test
 * saves a workflow definition through the EditWorkflowDefinition page method with an id it makes
 * itself. Some then draft a document instance from it. The tests then check the definition list,
 * the property dialog, the document editing pages, the history page and the monitoring list.
 */
using System.Linq;
using Xunit;

namespace Agile.OA.Tests
{
    public class DocumentPageTests
    {
        /// <summary>
        /// Quotes are written as \" so that they stay plain quotes once placed inside the JSON
        /// string SaveDefinition builds. The diagram has three tasks: t1 Draft (class Initial), t2
        /// Approve and t3 Done (class Completed), linked t1 to t2 to t3. Each controls entry is
        /// name,control,mode, entries are separated by '|', and permissions hold three
        /// comma-separated fields.
        /// </summary>
        private const string Diagram = "<v:oval id=\\\"t1\\\" class=\\\"Initial\\\" controls=\\\"Subject,asp:textbox,Write|Opinion,asp:textbox,Hide\\\" permissions=\\\"admin,管理员,User\\\">Draft</v:oval>" +
            "<v:roundrect id=\\\"t2\\\" controls=\\\"Subject,asp:textbox,Read|Opinion,asp:textbox,Write\\\" permissions=\\\"Agile.OA,Agile OA,Department\\\">Approve</v:roundrect>" +
            "<v:oval id=\\\"t3\\\" class=\\\"Completed\\\">Done</v:oval><v:line fromelement=\\\"t1\\\" toelement=\\\"t2\\\"></v:line><v:line fromelement=\\\"t2\\\" toelement=\\\"t3\\\"></v:line>";

        private static string SaveDefinition(Browser browser, string name)
        {
            // The test picks the id, so it can find the definition afterwards; the page method's
            // reply is ignored.
            string id = System.Guid.NewGuid().ToString();
            browser.Call("Admin/EditWorkflowDefinition.aspx/SaveWorkflowDefinition",
                "{\"id\":\"" + id + "\",\"name\":\"" + name + "\",\"description\":\"d\",\"template\":\"Document.aspx\",\"diagram\":\"" + Diagram + "\"}");
            return id;
        }

        private static string Draft(Browser browser, string id)
        {
            // The definition id is posted with ".xoml" appended. The instance id is read from the
            // query of the page the post ends on, between its first and second '=', so
            // "?InstanceId=abc" gives "abc".
            browser.Get("ListInitialDocument.aspx").Post("Draft", "Id", id + ".xoml");
            return browser.Url.Query.Split('=')[1];
        }

        [Fact]
        public void DefinitionIsSavedThroughThePageMethodListedAndDeleted()
        {
            Browser browser = new Browser().SignIn("admin", "admin");
            string name = Services.Unique("w");
            string id = SaveDefinition(browser, name);
            Assert.Contains("Approve\\u003c/v:roundrect", browser.Call("Admin/EditWorkflowDefinition.aspx/GetWorkflowLayout", "{\"id\":\"" + id + "\"}"));
            Assert.Contains("value=\"" + name + "\"", browser.Get("Admin/EditWorkflowDefinition.aspx?Id=" + id).Html);
            Assert.Contains(id, browser.Get("Admin/ListWorkflowDefinition.aspx").Checkboxes("Ids"));
            // Posts from the list page loaded just above, naming the definition in Ids; the page
            // this post loads must no longer list it.
            browser.Post("Delete", "Ids", id);
            Assert.DoesNotContain(id, browser.Checkboxes("Ids"));
        }

        [Fact]
        public void PropertyDialogListsTheTreeAndTheTemplateControlsAndLeavesTheDepartmentTreeAlone()
        {
            Browser browser = new Browser().SignIn("admin", "admin");
            // The query gives Draft's name, permissions, controls and template, as in the first
            // task of Diagram.
            browser.Get("Admin/ChooseWorkflowProperty.aspx?Name=Draft&Permissions=admin,管理员,User&Controls=Subject,asp:textbox,Write&Template=Document.aspx");
            // The permission entry whose title equals the passed permissions must come back
            // checked.
            Assert.NotNull(browser.Page.DocumentNode.SelectSingleNode("//input[@title='admin,管理员,User']").Attributes["checked"]);
            Assert.Contains("title=\"Agile.OA,Agile OA,Department\"", browser.Html);
            // The template's controls must be listed in this order, and Subject's mode must show
            // Write, as passed in Controls.
            Assert.Equal(new[] { "Subject", "Body", "Opinion" }, browser.Page.DocumentNode.SelectNodes("//tr[@class='Control']//span").Select(n => n.InnerText));
            Assert.Equal("Write", browser.Page.DocumentNode.SelectSingleNode("//tr[@class='Control']//option[@selected]").GetAttributeValue("value", ""));

            // Loading the department editor afterwards must still show the Agile.OA entry.
            Assert.Contains("title=\"Agile.OA\"", browser.Get("Admin/EditDepartment.aspx").Html);
        }

        [Fact]
        public void DocumentIsDraftedSavedFinishedWaitingViewedAndItsHistoryShown()
        {
            Browser browser = new Browser().SignIn("admin", "admin");
            string name = Services.Unique("w");
            string instanceId = Draft(browser, SaveDefinition(browser, name));
            Assert.Contains("Definition/Document.aspx?InstanceId=" + instanceId, browser.Html);

            // Before each button on EditDocument, Subject is set to Leave by posting the template
            // page with no button pressed ("__EVENTTARGET|").
            browser.Get("Definition/Document.aspx?InstanceId=" + instanceId).Post("__EVENTTARGET|", "Subject", "Leave");
            browser.Get("EditDocument.aspx?InstanceId=" + instanceId).Post("Save");
            // After Save the template page must show the saved Subject.
            Assert.Contains("value=\"Leave\"", browser.Get("Definition/Document.aspx?InstanceId=" + instanceId).Html);

            browser.Get("Definition/Document.aspx?InstanceId=" + instanceId).Post("__EVENTTARGET|", "Subject", "Leave");
            browser.Get("EditDocument.aspx?InstanceId=" + instanceId).Post("Finish");
            // After Finish the post ends on the waiting list, which links back to editing the
            // instance. Subject is then disabled, in line with Subject being Read in Approve's
            // controls.
            Assert.EndsWith("/ListWaitingDocument.aspx", browser.Url.AbsolutePath);
            Assert.Contains("EditDocument.aspx?InstanceId=" + instanceId, browser.Html);
            Assert.Contains("disabled", browser.Get("Definition/Document.aspx?InstanceId=" + instanceId).Page.GetElementbyId("Subject").OuterHtml);

            Assert.Contains("Definition/Document.aspx?InstanceId=" + instanceId, browser.Get("ViewDocument.aspx?InstanceId=" + instanceId).Html);
            // The history must name both Draft and Approve and show a Waiting status.
            string history = browser.Get("MonitorDocument.aspx?InstanceId=" + instanceId).Html;
            Assert.Contains("<td>Draft</td>", history);
            Assert.Contains("<td>Approve</td>", history);
            Assert.Contains("Waiting", history);
        }

        [Fact]
        public void MonitoringSuspendsResumesAndTerminates()
        {
            Browser browser = new Browser().SignIn("admin", "admin");
            string instanceId = Draft(browser, SaveDefinition(browser, Services.Unique("w")));
            browser.Get("Admin/ListMonitoringDocument.aspx");
            // Suspend and Resume are each checked by the text of the table row whose input holds
            // the instance id. Resume depends on the Suspend before it.
            foreach (var step in new[] { new[] { "Suspend", "Suspended" }, new[] { "Resume", "Running" } })
            {
                browser.Post(step[0], "Ids", instanceId);
                Assert.Contains(step[1], browser.Page.DocumentNode.SelectSingleNode(string.Format("//tr[td/input[@value='{0}']]", instanceId)).InnerText);
            }
            // Terminate is checked by the instance dropping out of the monitoring list's
            // checkboxes.
            browser.Post("Terminate", "Ids", instanceId);
            Assert.DoesNotContain(instanceId, browser.Checkboxes("Ids"));
        }
    }
}
