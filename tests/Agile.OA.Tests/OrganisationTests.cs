/*
 * Integration tests run the department, role and workflow-role services and a role provider
 * against the test database. Each test makes its own rows, with names from Services.Unique, so a
 * row can be picked out by name among rows left by other tests or runs. The services are fetched
 * through Services.Get in field initialisers, so the Services static constructor has already
 * pointed the mappings at the test connection when a service is looked up. The helpers save an
 * entity with an empty Id and then read it back by nickname or name, so callers hold the stored
 * copy with its assigned Id.
 */
using System.Collections.Generic;
using System.Linq;
using Agile.Framework.Data;
using Agile.Framework.Service;
using Agile.OA.Contract;
using Agile.OA.Entity;
using Xunit;

namespace Agile.OA.Tests
{
    public class OrganisationTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so these three lookups run once
        /// per test.
        /// </summary>
        private readonly IDepartmentService departments = Services.Get<IDepartmentService>();
        private readonly IRoleService roles = Services.Get<IRoleService>();
        private readonly IWorkflowRoleService workflowRoles = Services.Get<IWorkflowRoleService>();

        /// <summary>
        /// Creates a user in the given department, with password "secret" and the nickname also
        /// used as the display name. An empty Id is how these tests hand over a record that has not
        /// been saved. The user is read back by nickname so that the returned object carries the Id
        /// the store assigned.
        /// </summary>
        private User NewUser(string department)
        {
            string nickname = Services.Unique("u");
            User user = new User { Id = "", Nickname = nickname, Password = "secret", Name = nickname, Department = departments.GetDepartment(department) };
            departments.SaveUser(user);
            return departments.GetUserByNickname(nickname);
        }

        /// <summary>
        /// Saves a department under parentId, then finds it again by name among the reloaded
        /// parent's Children. Single throws if no child, or more than one child, has that name, so
        /// the name must be unique under that parent.
        /// </summary>
        private Department NewDepartment(string name, string parentId)
        {
            Department department = new Department { Id = "", Name = name, Parent = departments.GetDepartment(parentId) };
            departments.SaveDepartment(department);
            return departments.GetDepartment(parentId).Children.Cast<Department>().Single(d => d.Name == name);
        }

        [Fact]
        public void SignInChecksNicknameAndPassword()
        {
            // The "admin" account with password "admin" must already exist in the database. A
            // wrong password and an unknown nickname both make VerifyUser return false.
            Assert.True(departments.VerifyUser("admin", "admin"));
            Assert.False(departments.VerifyUser("admin", "wrong"));
            Assert.False(departments.VerifyUser("nobody", "admin"));
            // Admin's Id is the string "admin", and a nickname that matches nobody gives null
            // rather than an exception.
            Assert.Equal("admin", departments.GetUserByNickname("admin").Id);
            Assert.Null(departments.GetUserByNickname("nobody"));
        }

        [Fact]
        public void DepartmentsFormATreeFromTheRoot()
        {
            // GetDepartment with no argument returns the root, whose Id is "Agile.OA". Level
            // counts the steps from the root: a child of the root is 1, and that child's child is
            // 2.
            Department root = departments.GetDepartment();
            Assert.Equal("Agile.OA", root.Id);

            Department parent = NewDepartment(Services.Unique("d"), "Agile.OA");
            Assert.Equal(1, parent.Level);
            Department child = NewDepartment(Services.Unique("d"), parent.Id);
            Assert.Equal(2, child.Level);

            // The same unsaved object is saved twice and must still leave exactly one child with
            // its name, so the second save is expected to update rather than add a row.
            Department twice = new Department { Id = "", Name = Services.Unique("d"), Parent = root };
            departments.SaveDepartment(twice);
            departments.SaveDepartment(twice);
            Assert.Single(departments.GetDepartment().Children, d => d.Name == twice.Name);

            // A department is moved by changing Parent and saving. Afterwards the old parent has
            // no Children, and the other fields saved along with the move, such as Description,
            // are kept.
            Department other = NewDepartment(Services.Unique("d"), "Agile.OA");
            child.Parent = other;
            child.Description = "moved";
            departments.SaveDepartment(child);
            Assert.Empty(departments.GetDepartment(parent.Id).Children);
            Department moved = departments.GetDepartment(child.Id);
            Assert.Equal(other.Id, moved.Parent.Id);
            Assert.Equal("moved", moved.Description);

            // Asking to remove the root together with another department removes that department
            // and its subtree (child now sits under it), while the root survives.
            departments.RemoveDepartments(new List<string> { "Agile.OA", other.Id });
            Assert.Null(departments.GetDepartment(other.Id));
            Assert.Null(departments.GetDepartment(child.Id));
            Assert.NotNull(departments.GetDepartment("Agile.OA"));
        }

        [Fact]
        public void UsersArePagedSavedAndRemoved()
        {
            Department department = NewDepartment(Services.Unique("d"), "Agile.OA");
            User first = NewUser(department.Id);
            User second = NewUser(department.Id);
            // Sequence orders users within a department: second, set to -1, is expected to come
            // before first in GetUsers(departmentId).
            second.Sequence = -1;
            second.Email = "second@example.org";
            departments.SaveUser(second);
            Assert.Equal(new[] { second.Id, first.Id }, departments.GetUsers(department.Id).Select(u => u.Id));
            Assert.Equal("second@example.org", departments.GetUser(second.Id).Email);

            int count;
            // GetUsers(pageIndex, pageSize, out count) pages over all users with a 1-based page
            // index, and count is the total. Here count is at least 3, because admin exists
            // besides the two new users. Page 1 of size 2 must equal the first two entries of the
            // whole list, fetched as one page of 1000.
            IList<User> page = departments.GetUsers(1, 2, out count);
            Assert.True(count >= 3);
            Assert.Equal(2, page.Count);
            List<string> all = departments.GetUsers(1, 1000, out count).Select(u => u.Id).ToList();
            Assert.Equal(all.Take(2), page.Select(u => u.Id));
            Assert.True(all.IndexOf(second.Id) < all.IndexOf(first.Id));
            // lastPage is count/2 rounded up. With count 7 it is 4, and the last page holds 7 −
            // 3·2 = 1 user; with count 8 it is 4 and holds 2. The expected value is evaluated
            // before the call's out argument overwrites count.
            int lastPage = (count + 1) / 2;
            Assert.Equal(count - (lastPage - 1) * 2, departments.GetUsers(lastPage, 2, out count).Count);

            // HasUser's first argument names a user to leave out of the nickname check. An empty
            // Id checks against every user, while the owner's own Id finds no clash.
            Assert.True(departments.HasUser("", first.Nickname));
            Assert.False(departments.HasUser(first.Id, first.Nickname));
            departments.RemoveUsers(new List<string> { first.Id, second.Id });
            Assert.Null(departments.GetUser(first.Id));
            Assert.Empty(departments.GetUsers(department.Id));
        }

        [Fact]
        public void RolesAndWorkflowRolesAreKeptApart()
        {
            string name = Services.Unique("r");
            // A role and a workflow role share one name here. Each service's list must hold
            // exactly one entry with that name, and GetRole with the workflow role's Id must
            // return null, so the two kinds are stored apart.
            roles.SaveRole(new Role { Id = "", Name = name });
            workflowRoles.SaveWorkflowRole(new WorkflowRole { Id = "", Name = name });
            int count;
            Role role = roles.GetRoles(1, 1000, out count).Single(r => r.Name == name);
            // Assert.IsType passes only for the exact type, so an entry of a derived type would
            // fail here.
            Assert.IsType<Role>(role);
            WorkflowRole workflowRole = workflowRoles.GetWorkflowRoles(1, 1000, out count).Single(r => r.Name == name);
            Assert.Null(roles.GetRole(workflowRole.Id));

            // HasRole and HasWorkflowRole follow the same rule as HasUser: an empty Id checks
            // every record of that kind, and the record's own Id leaves it out.
            Assert.True(roles.HasRole("", name));
            Assert.False(roles.HasRole(role.Id, name));
            Assert.True(workflowRoles.HasWorkflowRole("", name));
            Assert.False(workflowRoles.HasWorkflowRole(workflowRole.Id, name));

            // Removing the role must leave the workflow role of the same name in place.
            roles.RemoveRoles(new List<string> { role.Id });
            Assert.Null(roles.GetRole(role.Id));
            Assert.NotNull(workflowRoles.GetWorkflowRole(workflowRole.Id));
            workflowRoles.RemoveWorkflowRoles(new List<string> { workflowRole.Id });
            Assert.Null(workflowRoles.GetWorkflowRole(workflowRole.Id));
        }

        [Fact]
        public void RoleMembersAreAddedAndRemovedFromEitherSide()
        {
            User user = NewUser("Agile.OA");
            string name = Services.Unique("r");
            roles.SaveRole(new Role { Id = "", Name = name });
            int count;
            Role role = roles.GetRoles(1, 1000, out count).Single(r => r.Name == name);

            // Membership is a list of user Ids on the role. Saving the role must show up on the
            // user side, both in User.Roles and in GetRoleUsers.
            role.Users.Add(user.Id);
            roles.SaveRole(role);
            Assert.Equal(new[] { user.Id }, departments.GetRoleUsers(role.Id, 1, 10, out count).Select(u => u.Id));
            Assert.Equal(new[] { role.Id }, departments.GetUser(user.Id).Roles);

            // The user is reloaded so that the copy edited and saved back holds the membership
            // added through the role.
            user = departments.GetUser(user.Id);
            user.Roles.Remove(role.Id);
            departments.SaveUser(user);
            Assert.Empty(roles.GetRole(role.Id).Users);
            // GetRoles(userId, pageIndex, pageSize, out count) lists one user's roles. After the
            // removal through the user it is empty, and re-adding through the user brings back
            // just this role.
            Assert.Empty(roles.GetRoles(user.Id, 1, 10, out count));

            user.Roles.Add(role.Id);
            departments.SaveUser(user);
            Assert.Equal(role.Id, roles.GetRoles(user.Id, 1, 10, out count).Single().Id);
        }

        [Fact]
        public void WorkflowRoleMembersAreAddedAndRemovedFromEitherSide()
        {
            User user = NewUser("Agile.OA");
            string name = Services.Unique("w");
            workflowRoles.SaveWorkflowRole(new WorkflowRole { Id = "", Name = name });
            int count;
            WorkflowRole workflowRole = workflowRoles.GetWorkflowRoles(1, 1000, out count).Single(r => r.Name == name);

            workflowRole.Users.Add(user.Id);
            workflowRoles.SaveWorkflowRole(workflowRole);
            Assert.Equal(user.Id, departments.GetWorkflowRoleUsers(workflowRole.Id, 1, 10, out count).Single().Id);
            // GetRoleUsers with a workflow role's Id returns nobody, because workflow-role members
            // are kept apart from role members.
            Assert.Empty(departments.GetRoleUsers(workflowRole.Id, 1, 10, out count));

            user = departments.GetUser(user.Id);
            Assert.Equal(new[] { workflowRole.Id }, user.WorkflowRoles);
            // Clearing WorkflowRoles on the user and saving drops the membership; the out count
            // comes back as 0 along with the empty page.
            user.WorkflowRoles.Clear();
            departments.SaveUser(user);
            Assert.Empty(workflowRoles.GetWorkflowRoles(user.Id, 1, 10, out count));
            Assert.Equal(0, count);
        }

        [Fact]
        public void ProviderFiltersWithListsAndRemovesByIds()
        {
            // The provider is fetched by its container name and cast to the generic interface. Its
            // queries take a where clause and an order clause over the alias E, plus named
            // parameters.
            IProvider<Role, string> provider = (IProvider<Role, string>)ServiceContainer.GetService("RoleProvider");
            string prefix = Services.Unique("p");
            foreach (string suffix in new[] { "a", "b", "c" })
            {
                provider.SaveEntity(new Role { Id = "", Name = prefix + suffix });
            }
            // A list bound to :Names fills the in clause with both names. With descending order,
            // the c name comes before the a name.
            var parameters = new Dictionary<string, object> { { "Names", new List<string> { prefix + "a", prefix + "c" } } };
            IList<Role> found = provider.GetEntities("E.Name in (:Names)", "E.Name desc", parameters);
            Assert.Equal(new[] { prefix + "c", prefix + "a" }, found.Select(r => r.Name));

            int count;
            // Three names match prefix%. With ascending order, page 2 of size 2 holds only the
            // third, prefix+"c", and count is 3. The overload ending in a single 2 returns two of
            // the three matches.
            IList<Role> page = provider.GetEntities("E.Name like :Prefix", "E.Name asc", new Dictionary<string, object> { { "Prefix", prefix + "%" } }, 2, 2, out count);
            Assert.Equal(3, count);
            Assert.Equal(prefix + "c", page.Single().Name);
            Assert.Equal(2, provider.GetEntities("E.Name like :Prefix", "", new Dictionary<string, object> { { "Prefix", prefix + "%" } }, 2).Count);

            // Removing the found roles leaves only prefix+"b". An empty Id list is expected to
            // remove nothing and not throw.
            provider.RemoveEntities(found.Select(r => r.Id).ToList());
            provider.RemoveEntities(new List<string>());
            Assert.Equal(prefix + "b", provider.GetEntities("E.Name like :Prefix", "", new Dictionary<string, object> { { "Prefix", prefix + "%" } }).Single().Name);
        }
    }
}
