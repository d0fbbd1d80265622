/*
 * Drives the running site through Browser: it signs in, fills forms, posts buttons and checks the
 * returned pages for messages, links and checkbox values. Entity Ids are read from the pages
 * themselves, either from a link's href after '=' or from a tree link's title. Names come from
 * Services.Unique, so each row a test adds can be found by its exact link text.
 */
using System.Linq;
using Xunit;

namespace Agile.OA.Tests
{
    public class SiteTests
    {
        /// <summary>
        /// Each call returns a new Browser signed in with the built-in admin account.
        /// </summary>
        private static Browser Admin()
        {
            return new Browser().SignIn("admin", "admin");
        }

        /// <summary>
        /// Saves a user through EditUser.aspx, which ends on the user list, then reads the Id from
        /// the link that shows the nickname. An href such as EditUser.aspx?Id=abc splits at '=' to
        /// give abc. The nickname sits inside the XPath quotes, so it must not contain a quote.
        /// </summary>
        private static string NewUser(Browser browser, string nickname)
        {
            browser.Get("Admin/EditUser.aspx").Post("Save", "Name", nickname, "Nickname", nickname, "Password", "pw");
            return browser.Page.DocumentNode.SelectSingleNode(string.Format("//a[text()='{0}']", nickname)).GetAttributeValue("href", "").Split('=')[1];
        }

        [Fact]
        public void SignInChecksThePasswordAndReturnsToThePageAskedFor()
        {
            // An anonymous request for an admin page is expected to land on Login.aspx. A wrong
            // password keeps the browser on the login page with the error text. A good sign-in
            // returns to the page first asked for.
            Browser browser = new Browser().Get("Admin/ListUser.aspx");
            Assert.Contains("Login.aspx", browser.Url.ToString());
            browser.Post("Logon", "Nickname", "admin", "Password", "wrong");
            Assert.Contains("用户名或密码错误。", browser.Html);
            browser.Post("Logon", "Nickname", "admin", "Password", "admin");
            Assert.EndsWith("/Admin/ListUser.aspx", browser.Url.AbsolutePath);
            Assert.Contains("管理员", browser.Html);
            Assert.Contains("工作流程定义", browser.Get("Default.aspx").Html);
        }

        [Fact]
        public void AdministrationIsRefusedToUsersOutsideTheAdministratorRole()
        {
            // A user made through the form has no administrator role. The waiting-documents page
            // opens for them, but Get on an admin page is expected to throw
            // InvalidOperationException with "rejected" in its message.
            string nickname = Services.Unique("u");
            NewUser(Admin(), nickname);
            Browser user = new Browser().SignIn(nickname, "pw");
            Assert.Contains("待办公文", user.Get("ListWaitingDocument.aspx").Html);
            Assert.Contains("rejected", Assert.Throws<System.InvalidOperationException>(() => user.Get("Admin/ListUser.aspx")).Message);
        }

        [Fact]
        public void DepartmentIsAddedUnderTheSelectedOneAndDeleted()
        {
            Browser browser = Admin().Get("Admin/EditDepartment.aspx");
            string name = Services.Unique("d");
            // Add prepares a new department under the one selected on load, the root, and Save
            // stores it. The tree link carries the new Id in its title, the form's Id field shows
            // the same Id, and the Level label shows 1.
            browser.Post("Add").Post("Save", "Name", name, "Sequence", "5");
            var node = browser.Page.DocumentNode.SelectSingleNode(string.Format("//a[text()='{0}']", name));
            string id = node.GetAttributeValue("title", "");
            Assert.NotEqual("", id);
            Assert.Equal(id, browser.Page.GetElementbyId("Id").GetAttributeValue("value", ""));
            Assert.Equal("1", browser.Page.GetElementbyId("Level").InnerText);

            // Ids is a '|'-separated list. Including the root removes only the new department, and
            // the root's tree link stays.
            browser.Post("Delete", "Ids", id + "|Agile.OA");
            Assert.DoesNotContain(name, browser.Html);
            Assert.Contains("title=\"Agile.OA\"", browser.Html);
        }

        [Fact]
        public void UserIsSavedAndANicknameClashIsRefused()
        {
            Browser browser = Admin();
            string nickname = Services.Unique("u");
            string id = NewUser(browser, nickname);
            Assert.EndsWith("/Admin/ListUser.aspx", browser.Url.AbsolutePath);
            // Reopening the user shows the saved password as the field's value. A second user with
            // the same nickname is refused with the clash message.
            Assert.Contains("value=\"pw\"", browser.Get("Admin/EditUser.aspx?Id=" + id).Html);

            browser.Get("Admin/EditUser.aspx").Post("Save", "Name", "other", "Nickname", nickname);
            Assert.Contains("用户名已存在。", browser.Html);
        }

        /// <summary>
        /// Runs once for each kind. Page names are built as Edit{kind}.aspx and List{kind}.aspx,
        /// and on a user's page the matching checkboxes are named RoleIds or WorkflowRoleIds.
        /// </summary>
        [Theory]
        [InlineData("Role")]
        [InlineData("WorkflowRole")]
        public void RoleIsSavedWithAMemberAddedAndRemoved(string kind)
        {
            Browser browser = Admin();
            string user = NewUser(browser, Services.Unique("u"));
            string name = Services.Unique("r");
            browser.Get("Admin/Edit" + kind + ".aspx").Post("Save", "Name", name, "Description", "desc");
            Assert.EndsWith("/Admin/List" + kind + ".aspx", browser.Url.AbsolutePath);
            string id = browser.Page.DocumentNode.SelectSingleNode(string.Format("//a[text()='{0}']", name)).GetAttributeValue("href", "").Split('=')[1];
            // The new entry must not appear in the other kind's list.
            Assert.DoesNotContain(name, browser.Get(kind == "Role" ? "Admin/ListWorkflowRole.aspx" : "Admin/ListRole.aspx").Html);

            // Add with Ids puts the user in the role, and the role page's Ids checkboxes then list
            // exactly that user. Delete with the same Id empties them.
            browser.Get("Admin/Edit" + kind + ".aspx?Id=" + id).Post("Add", "Ids", user);
            Assert.Equal(new[] { user }, browser.Checkboxes("Ids"));
            browser.Get("Admin/EditUser.aspx?Id=" + user);
            Assert.Equal(new[] { id }, browser.Checkboxes(kind + "Ids"));

            browser.Get("Admin/Edit" + kind + ".aspx?Id=" + id).Post("Delete", "Ids", user);
            Assert.Empty(browser.Checkboxes("Ids"));

            // Saving a new entry with a name already used by the same kind shows the
            // duplicate-name message.
            browser.Get("Admin/Edit" + kind + ".aspx").Post("Save", "Name", name);
            Assert.Contains("名称已存在。", browser.Html);
        }

        [Fact]
        public void UserRolesAreAddedThroughTheDialogsField()
        {
            Browser browser = Admin();
            string user = NewUser(browser, Services.Unique("u"));
            string name = Services.Unique("r");
            browser.Get("Admin/EditRole.aspx").Post("Save", "Name", name);
            string role = browser.Page.DocumentNode.SelectSingleNode(string.Format("//a[text()='{0}']", name)).GetAttributeValue("href", "").Split('=')[1];
            // ChooseRole.aspx lists the roles to pick from. AddRole and DeleteRole post the chosen
            // Ids through the user page's RoleIds field.
            Assert.Contains(role, browser.Get("Admin/ChooseRole.aspx").Checkboxes("Ids"));

            browser.Get("Admin/EditUser.aspx?Id=" + user).Post("AddRole", "RoleIds", role);
            Assert.Equal(new[] { role }, browser.Checkboxes("RoleIds"));
            browser.Post("DeleteRole", "RoleIds", role);
            Assert.Empty(browser.Checkboxes("RoleIds"));
        }

        [Fact]
        public void UserListIsPagedAndRowsDeleted()
        {
            Browser browser = Admin();
            // Eleven new users make more than ten rows, so a second page of ten exists; admin and
            // users from earlier runs add more.
            for (int i = 0; i < 11; i++)
            {
                string nickname = Services.Unique("z");
                browser.Get("Admin/EditUser.aspx").Post("Save", "Name", nickname, "Nickname", nickname);
            }
            browser.Get("Admin/ListUser.aspx");
            Assert.Equal(10, browser.Checkboxes("Ids").Count);
            var first = browser.Checkboxes("Ids");
            // A post named "Pager|2" asks the pager for page 2, and the current page number is
            // then shown in bold.
            browser.Post("Pager|2");
            var second = browser.Checkboxes("Ids");
            Assert.NotEmpty(second);
            Assert.Empty(first.Intersect(second));
            Assert.Contains("<b>2</b>", browser.Html);

            browser.Post("Delete", "Ids", second[0]);
            // The Post runs on the page the browser is on after the Get, which is ChooseUser.aspx.
            // So the deleted Id is checked against the chooser's first two pages.
            Assert.DoesNotContain(second[0], browser.Get("Admin/ChooseUser.aspx").Checkboxes("Ids").Concat(browser.Post("Pager|2").Checkboxes("Ids")));
        }
    }
}
