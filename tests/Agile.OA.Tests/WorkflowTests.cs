/*
 * Integration tests run the workflow service end to end. A definition is saved from the designer's
 * diagram markup, documents are started from it, moved between tasks by named users and read back
 * from the stored instances. The constructor gives each test its own department of approvers and
 * three users, so the diagram's permissions can name them by Id. Definitions are referenced by
 * their Id plus ".xoml", the file written into the output's Definition folder, which one test
 * edits directly. A second container built from objects.xml checks that a started document can be
 * carried on by a new service instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Agile.OA.Contract;
using Agile.OA.Entity;
using Spring.Context.Support;
using Xunit;

namespace Agile.OA.Tests
{
    public class WorkflowTests
    {
        private readonly IWorkflowService workflows = Services.Get<IWorkflowService>();
        private readonly IDepartmentService departments = Services.Get<IDepartmentService>();
        /// <summary>
        /// drafter and outsider belong to the root, and approver to the new department whose Id is
        /// kept in approvers. The diagram grants Draft to drafter as a user and Approve to that
        /// department.
        /// </summary>
        private readonly User drafter;
        private readonly User approver;
        private readonly User outsider;
        private readonly string approvers;

        public WorkflowTests()
        {
            // The new department is found again under the root by its unique name to get its
            // stored Id.
            Department department = new Department { Id = "", Name = Services.Unique("d"), Parent = departments.GetDepartment() };
            departments.SaveDepartment(department);
            approvers = departments.GetDepartment().Children.Single(d => d.Name == department.Name).Id;
            drafter = NewUser("Agile.OA");
            approver = NewUser(approvers);
            outsider = NewUser("Agile.OA");
        }

        /// <summary>
        /// Users made here have no password; their Id and department are what the workflow uses.
        /// </summary>
        private User NewUser(string departmentId)
        {
            string nickname = Services.Unique("u");
            departments.SaveUser(new User { Id = "", Nickname = nickname, Name = nickname, Department = departments.GetDepartment(departmentId) });
            return departments.GetUserByNickname(nickname);
        }

        /// <summary>
        /// Draft (the drafter) → Approve (the approvers' department) → Done, as the designer sends it.
        /// </summary>
        private string Diagram()
        {
            // Each shape is a task: its text is the task name, its title is the description, and
            // class Initial or Completed marks the start or the end. controls holds
            // "name,type,access" entries split by '|'. permissions holds "Id,name,kind", with kind
            // User or Department. Each v:line is a move between shapes, including one from Approve
            // back to Draft.
            return string.Format(
                "<v:oval id=\"t1\" class=\"Initial ui-draggable\" title=\"起草\" controls=\"Subject,asp:textbox,Write|Body,asp:textbox,Write|Opinion,asp:textbox,Hide\" permissions=\"{0},{1},User\">Draft</v:oval>" +
                "<v:roundrect id=\"t2\" class=\"ui-draggable\" title=\"审批\" controls=\"Subject,asp:textbox,Read|Opinion,asp:textbox,Write\" permissions=\"{2},Approvers,Department\">Approve</v:roundrect>" +
                "<v:oval id=\"t3\" class=\"Completed ui-draggable\" title=\"完成\">Done</v:oval>" +
                "<v:line fromelement=\"t1\" toelement=\"t2\"></v:line><v:line fromelement=\"t2\" toelement=\"t3\"></v:line><v:line fromelement=\"t2\" toelement=\"t1\"></v:line>",
                drafter.Id, drafter.Name, approvers);
        }

        /// <summary>
        /// Saves a definition under a new Id, named "Leave" plus that Id and bound to the
        /// Document.aspx template.
        /// </summary>
        private string SaveDefinition()
        {
            string id = Services.Unique("w");
            workflows.SaveWorkflowDefinition(new WorkflowInstance { Id = id, Name = "Leave" + id, Description = "请假", Template = "Document.aspx" }, Diagram());
            return id;
        }

        private Guid StartDocument()
        {
            // Starting needs the definition's file name (its Id plus ".xoml") and the starting
            // user; it returns the new instance's Guid.
            return workflows.StartWorkflow(SaveDefinition() + ".xoml", drafter.Id);
        }

        [Fact]
        public void DefinitionsAreSavedReadAndRemoved()
        {
            string id = SaveDefinition();
            WorkflowInstance definition = workflows.GetWorkflowDefinition(id);
            Assert.Equal("Leave" + id, definition.Name);
            Assert.Equal("请假", definition.Description);
            Assert.Equal("Document.aspx", definition.Template);
            Assert.Contains(workflows.GetWorkflowDefinitions(), d => d.Id == id);
            // The stored layout is the diagram with its " ui-draggable" classes stripped. After
            // removal the layout reads back as an empty string and the definition as null.
            Assert.Equal(Diagram().Replace(" ui-draggable", ""), workflows.GetWorkflowLayout(id));

            workflows.RemoveWorkflowDefinitions(new List<string> { id });
            Assert.Null(workflows.GetWorkflowDefinition(id));
            Assert.Equal("", workflows.GetWorkflowLayout(id));
        }

        [Fact]
        public void DefinitionTextsKeepTheirMarkupCharacters()
        {
            string id = Services.Unique("w");
            // Escaped entities in the shape text and title must come back decoded in the task's
            // name and description: &amp; becomes & and &quot; becomes ". Name and Description
            // containing raw <, > and & must round-trip unchanged.
            string diagram = Diagram().Replace(">Draft<", ">Boss's \"Draft\" &amp; more<").Replace("title=\"起草\"", "title=\"R&amp;D &quot;起草&quot;\"");
            workflows.SaveWorkflowDefinition(new WorkflowInstance { Id = id, Name = "Leave & <Overtime>", Description = "Say \"yes\"", Template = "Document.aspx" }, diagram);
            WorkflowInstance definition = workflows.GetWorkflowDefinition(id);
            Assert.Equal("Leave & <Overtime>", definition.Name);
            Assert.Equal("Say \"yes\"", definition.Description);
            Assert.Contains(workflows.GetWorkflowInitialTasks(drafter.Id), t => t.Instance.Id == id + ".xoml" && t.Name == "Boss's \"Draft\" & more" && t.Description == "R&D \"起草\"");
        }

        [Fact]
        public void TemplatesListTheirControls()
        {
            Assert.Contains("Document.aspx", workflows.GetWorkflowTemplates());
            IList<WorkflowControl> controls = workflows.GetWorkflowControls("Document.aspx");
            // Document.aspx declares Subject, Body and Opinion in that order, each with a type and
            // a description. An unknown template yields an empty list, not an error.
            Assert.Equal(new[] { "Subject", "Body", "Opinion" }, controls.Select(c => c.Name));
            Assert.Equal("asp:textbox", controls[0].Type);
            Assert.Equal("标题", controls[0].Description);
            Assert.Empty(workflows.GetWorkflowControls("Missing.aspx"));
        }

        [Fact]
        public void InitialTasksFollowPermissions()
        {
            // A definition appears among a user's initial tasks only if the initial task's
            // permissions allow that user: drafter has a user grant, outsider has none.
            string id = SaveDefinition();
            Assert.Contains(workflows.GetWorkflowInitialTasks(drafter.Id), t => t.Instance.Id == id + ".xoml" && t.Name == "Draft");
            Assert.DoesNotContain(workflows.GetWorkflowInitialTasks(outsider.Id), t => t.Instance.Id == id + ".xoml");

            // 审批任务按部门授权: 作为起始任务时, 该部门的用户可以起草.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Definition", id + ".xoml"),
                File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Definition", id + ".xoml")).Replace("InitialStateName=\"Draft\"", "InitialStateName=\"Approve\""));
            // With Approve as the initial state the department grant applies. So approver may
            // start the document, and drafter, who is outside that department, no longer may.
            Assert.Contains(workflows.GetWorkflowInitialTasks(approver.Id), t => t.Instance.Id == id + ".xoml" && t.Name == "Approve");
            Assert.DoesNotContain(workflows.GetWorkflowInitialTasks(drafter.Id), t => t.Instance.Id == id + ".xoml");
        }

        [Fact]
        public void DocumentGoesFromDraftThroughApprovalToDone()
        {
            Guid instanceId = StartDocument();
            WorkflowInstance instance = workflows.GetWorkflowInstance(instanceId);
            // A new instance is Created with a single Draft task held by its starter. OrderBy on
            // Name == "Opinion" moves Opinion last, because false sorts before true, and the
            // stable sort keeps Subject before Body.
            Assert.Equal("Created", instance.Status);
            WorkflowTask draft = instance.Tasks.Single();
            Assert.Equal("Draft", draft.Name);
            Assert.Equal(drafter.Id, draft.UserId);
            Assert.Equal(new[] { "Write", "Write", "Hide" }, workflows.GetWorkflowControls(instanceId).OrderBy(c => c.Name == "Opinion").Select(c => c.Attribute));

            // SaveWorkflow stores field values without leaving the task: the text can be read back
            // and the instance still waits on the drafter. GetWorkflowTasks lists every task of
            // the definition, not only those already reached.
            workflows.SaveWorkflow(instanceId, new Dictionary<string, string> { { "Subject", "Leave" }, { "Body", "Three days" } }, drafter.Id);
            Assert.Equal("Leave", workflows.GetWorkflowControls(instanceId).Single(c => c.Name == "Subject").Text);
            Assert.Equal(new[] { "Approve" }, workflows.GetWorkflowNextTasks(instanceId).Select(t => t.Name));
            Assert.Equal(new[] { "Draft", "Approve", "Done" }, workflows.GetWorkflowTasks(instanceId).Select(t => t.Name));
            Assert.Contains(workflows.GetWorkflowWaitingTasks(drafter.Id), t => t.Instance.Id == instanceId.ToString());

            // FinishWorkflow takes the values to store, the acting user and the name of the next
            // task, and returns whether the move was made. A user who does not hold the current
            // task gets false, and the instance stays Running.
            Assert.True(workflows.FinishWorkflow(instanceId, null, drafter.Id, "Approve"));
            Assert.DoesNotContain(workflows.GetWorkflowWaitingTasks(drafter.Id), t => t.Instance.Id == instanceId.ToString());
            Assert.False(workflows.FinishWorkflow(instanceId, null, outsider.Id, "Done"));
            Assert.Equal("Running", workflows.GetWorkflowInstance(instanceId).Status);
            Assert.DoesNotContain(workflows.GetWorkflowWaitingTasks(outsider.Id), t => t.Instance.Id == instanceId.ToString());
            WorkflowTask approval = workflows.GetWorkflowWaitingTasks(approver.Id).Single(t => t.Instance.Id == instanceId.ToString());
            Assert.Equal("Approve", approval.Name);
            // In Approve, the fields written during Draft are read-only. Both lines out of Approve
            // are offered, to Done and back to Draft, and the names are sorted before comparing.
            IList<WorkflowControl> controls = workflows.GetWorkflowControls(instanceId);
            Assert.Equal("Read", controls.Single(c => c.Name == "Subject").Attribute);
            Assert.Equal("Leave", controls.Single(c => c.Name == "Subject").Text);
            Assert.Equal("Read", controls.Single(c => c.Name == "Body").Attribute);
            Assert.Equal(new[] { "Done", "Draft" }, workflows.GetWorkflowNextTasks(instanceId).Select(t => t.Name).OrderBy(n => n));

            // Finishing into Done completes the instance: FinishTime is set and all three tasks
            // are Finished, in order. The approval task keeps its user's name and the Opinion
            // value entered with it.
            Assert.True(workflows.FinishWorkflow(instanceId, new Dictionary<string, string> { { "Opinion", "Agreed" } }, approver.Id, "Done"));
            instance = workflows.GetWorkflowInstance(instanceId);
            Assert.Equal("Completed", instance.Status);
            Assert.NotNull(instance.FinishTime);
            Assert.Equal(new[] { "Draft", "Approve", "Done" }, instance.Tasks.Select(t => t.Name));
            Assert.All(instance.Tasks, t => Assert.Equal("Finished", t.Status));
            Assert.Equal(approver.Name, instance.Tasks[1].UserName);
            Assert.Equal("Agreed", instance.Tasks[1].Controls.Single(c => c.Name == "Opinion").Text);
            Assert.DoesNotContain(workflows.GetWorkflowWaitingTasks(approver.Id), t => t.Instance.Id == instanceId.ToString());
            Assert.DoesNotContain(workflows.GetWorkflowRunningInstances(), i => i.Id == instanceId.ToString());
        }

        [Fact]
        public void TaskWithoutPermissionsWaitsForNobody()
        {
            string id = Services.Unique("w");
            // With no permissions on Approve, the drafter can still move the document on to it,
            // but nobody, approver included, finds it waiting.
            workflows.SaveWorkflowDefinition(new WorkflowInstance { Id = id, Name = id, Template = "Document.aspx" }, Diagram().Replace(string.Format(" permissions=\"{0},Approvers,Department\"", approvers), ""));
            Guid instanceId = workflows.StartWorkflow(id + ".xoml", drafter.Id);
            Assert.True(workflows.FinishWorkflow(instanceId, null, drafter.Id, "Approve"));
            Assert.DoesNotContain(workflows.GetWorkflowWaitingTasks(approver.Id), t => t.Instance.Id == instanceId.ToString());
        }

        [Fact]
        public void RunningDocumentsAreSuspendedResumedAndTerminated()
        {
            Guid instanceId = StartDocument();
            // status is null once the instance is no longer among the running instances. A
            // suspended instance drops out of the drafter's waiting list and comes back as Running
            // when resumed.
            Func<string> status = () => workflows.GetWorkflowRunningInstances().SingleOrDefault(i => i.Id == instanceId.ToString())?.Status;
            Assert.Equal("Created", status());
            workflows.SuspendWorkflow(instanceId);
            Assert.Equal("Suspended", status());
            Assert.DoesNotContain(workflows.GetWorkflowWaitingTasks(drafter.Id), t => t.Instance.Id == instanceId.ToString());
            workflows.ResumeWorkflow(instanceId);
            Assert.Equal("Running", status());
            workflows.TerminateWorkflow(instanceId);
            Assert.Null(status());
        }

        [Fact]
        public void DocumentContinuesAfterARestart()
        {
            Guid instanceId = StartDocument();
            string objects = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "objects.xml");
            // A second Spring context built from the same objects.xml gives a separate
            // IWorkflowService. It must read the next task of the instance started by the first
            // service and finish it, and the first service then sees the approval waiting.
            IWorkflowService restarted = (IWorkflowService)new XmlApplicationContext(objects).GetObject("IWorkflowService");
            Assert.Equal(new[] { "Approve" }, restarted.GetWorkflowNextTasks(instanceId).Select(t => t.Name));
            Assert.True(restarted.FinishWorkflow(instanceId, null, drafter.Id, "Approve"));
            Assert.Contains(workflows.GetWorkflowWaitingTasks(approver.Id), t => t.Instance.Id == instanceId.ToString());
        }
    }
}
