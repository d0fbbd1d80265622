/*
 * Hosts a Windows Workflow Foundation state machine runtime and keeps stored task records in step
 * with it, and also reads and writes the workflow definition files. SaveWorkflowDefinition turns a
 * drawn diagram into .xoml markup plus a .layout copy in DefinitionDirectory. StartWorkflow
 * creates a runtime instance from that markup and stores an instance record whose first waiting
 * task takes its controls from the .aspx template. SaveWorkflow and FinishWorkflow edit the
 * current waiting task, and FinishWorkflow also appends the next task and moves the state machine.
 * Every method shares the runtime field, and DefinitionDirectory and StorageService must be set
 * before the methods that use them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Workflow.Runtime;
using System.Workflow.Runtime.Hosting;
using System.Workflow.Activities;
using Agile.OA.Entity;
using Agile.OA.Contract;
using Agile.OA.Workflow.Activities;
using Agile.OA.Workflow;
using HtmlAgilityPack;
using System.Xml;
using System.Security;
using WorkflowInstance = Agile.OA.Entity.WorkflowInstance;
using WorkflowActivity = Agile.OA.Workflow.Activities.WorkflowActivity;

namespace Agile.OA.Service
{
    /// <summary>
    /// <para>描述：工作流程服务。</para>
    /// </summary>
    public class WorkflowService : IWorkflowService
    {
        #region 属性
        /// <summary>
        /// <para>
        /// 工作流程定义参考资料所在的目录。
        /// </para>
        /// </summary>
        public string DefinitionDirectory { get; set; }

        /// <summary>
        /// <para>
        /// 工作流程存储服务。
        /// </para>
        /// </summary>
        public IWorkflowStorageService StorageService { get; set; }
        #endregion

        #region 字段
        /// <summary>
        /// 工作流程运行框架。
        /// </summary>
        private readonly WorkflowRuntime runtime = new WorkflowRuntime();
        #endregion

        #region 构造函数
        /// <summary>
        /// <para>描述：初始化类<see cref="Agile.OA.Service.WorkflowService" />的新实例。</para>
        /// </summary>
        public WorkflowService(WorkflowPersistenceService persistenceService)
        {
            // 外部数据交换服务
            ExternalDataExchangeService eventService = new ExternalDataExchangeService();
            // The exchange service joins this runtime first, and the ManualService is then
            // registered on it, so the IManualService events that the generated ManualActivity
            // elements wait for can reach workflows of this runtime.
            runtime.AddService(eventService);
            IManualService service = new ManualService();
            eventService.AddService(service);

            // 手动调度服务
            ManualWorkflowSchedulerService schedulerService = new ManualWorkflowSchedulerService();
            // With the manual scheduler no workflow runs on its own. Workflow code runs only
            // inside RunWorkflow calls, on the caller's thread, which is why StartWorkflow and
            // FinishWorkflow call RunWorkflow after each change.
            runtime.AddService(schedulerService);

            // 添加持久化服务
            runtime.AddService(persistenceService);

            // 启动工作流程运行框架
            if (runtime.IsStarted == false)
            {
                // All services are added before the runtime starts, because the scheduler and
                // persistence services cannot be added to a runtime that has already started.
                runtime.StartRuntime();
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// <para>描述：完成工作流程任务。</para>
        /// </summary>
        public bool FinishWorkflow(Guid instanceId, IDictionary<string, string> controls, string userId, string nextTaskName)
        {
            // success turns true only after the waiting task is finished, the instance record is
            // saved, the state is set and the workflow has run. If any lookup finds nothing, it
            // stays false.
            bool success = false;
            // Wrapping the id makes the runtime fetch the instance, loading it from the
            // persistence service when it is not in memory. The root must be the custom
            // WorkflowActivity and the current state a TaskActivity, or nothing changes.
            StateMachineWorkflowInstance workflowInstance = new StateMachineWorkflowInstance(runtime, instanceId);
            WorkflowActivity workflowActivity = workflowInstance.StateMachineWorkflow as WorkflowActivity;
            if (workflowActivity != null)
            {
                TaskActivity taskActivity = workflowInstance.CurrentState as TaskActivity;
                if (taskActivity != null)
                {
                    // The stored task for the current state that is still Waiting is the one being
                    // completed. If there is none, the method returns false without saving
                    // anything.
                    WorkflowTask waitingTask = StorageService.GetWorkflowTask(instanceId.ToString(), taskActivity.Name, "Waiting");
                    if (waitingTask != null)
                    {
                        WorkflowInstance instance = waitingTask.Instance;

                        // The assigned user finishes the task as it stands. Any other user must
                        // pass HasPermission on the task's permissions and then takes the task
                        // over, which replaces the user id and name.
                        if (waitingTask.UserId == userId)
                        {
                            waitingTask.FinishTime = DateTime.Now;
                            waitingTask.Status = "Finished";
                            // Only controls named in the dictionary get new text. Keys with no
                            // matching control are ignored, and a null dictionary leaves every
                            // text unchanged.
                            if (controls != null)
                            {
                                foreach (WorkflowControl control in waitingTask.Controls)
                                {
                                    if (controls.ContainsKey(control.Name))
                                    {
                                        control.Text = controls[control.Name];
                                    }
                                }
                            }
                        }
                        else if (StorageService.HasPermission(taskActivity.Permissions, userId) == true)
                        {
                            waitingTask.FinishTime = DateTime.Now;
                            waitingTask.Status = "Finished";
                            waitingTask.UserId = userId;
                            // The name is looked up so the record shows who finished the task. If
                            // no user is found, the previous name stays on the record.
                            User user = StorageService.GetUser(userId);
                            if (user != null)
                            {
                                waitingTask.UserName = user.Name;
                            }
                            if (controls != null)
                            {
                                foreach (WorkflowControl control in waitingTask.Controls)
                                {
                                    if (controls.ContainsKey(control.Name))
                                    {
                                        control.Text = controls[control.Name];
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A user who is neither assigned nor permitted gets false, and nothing
                            // is saved or moved.
                            return false;
                        }

                        // The next task must be a TaskActivity of this workflow. If the name
                        // matches none, no new task is added, but the instance is still saved and
                        // SetState is still called with that name.
                        TaskActivity nextTaskActivity = workflowActivity.GetActivityByName(nextTaskName) as TaskActivity;
                        if (nextTaskActivity != null)
                        {
                            WorkflowTask nextTask = new WorkflowTask();
                            nextTask.Name = nextTaskActivity.Name;
                            nextTask.Description = nextTaskActivity.Description;

                            // The next task's type and status depend on which state it is. Going
                            // back to the initial state, or to an ordinary state, opens a new
                            // Waiting task and marks the instance Running. The completed state is
                            // closed at once.
                            if (nextTaskName == workflowActivity.InitialStateName)
                            {
                                nextTask.Type = "Initial";
                                nextTask.StartTime = DateTime.Now;
                                nextTask.Status = "Waiting";

                                instance.Status = "Running";
                            }
                            else if (nextTaskName == workflowActivity.CompletedStateName)
                            {
                                // The completed task is finished immediately by the same user, and
                                // the instance record gets a finish time and the Completed status.
                                nextTask.Type = "Completed";
                                nextTask.StartTime = DateTime.Now;
                                nextTask.FinishTime = DateTime.Now;
                                nextTask.Status = "Finished";
                                nextTask.UserId = userId;
                                User user = StorageService.GetUser(userId);
                                if (user != null)
                                {
                                    nextTask.UserName = user.Name;
                                }

                                instance.FinishTime = DateTime.Now;
                                instance.Status = "Completed";
                            }
                            else
                            {
                                nextTask.Type = "Normal";
                                nextTask.StartTime = DateTime.Now;
                                nextTask.Status = "Waiting";

                                instance.Status = "Running";
                            }

                            nextTask.Instance = instance;

                            // Each control of the finished task is copied with its entered text,
                            // so the next task shows the same values. A copy is Read unless the
                            // next activity lists a control of the same name, whose attribute then
                            // applies. Example: controls Amount and Reason, with Amount listed by
                            // the next activity under attribute A, give Amount as A and Reason as
                            // Read.
                            nextTask.Controls = new List<WorkflowControl>();
                            foreach (WorkflowControl currentControl in waitingTask.Controls)
                            {
                                var control = new WorkflowControl();
                                control.Name = currentControl.Name;
                                control.Description = currentControl.Description;
                                control.Type = currentControl.Type;
                                control.Text = currentControl.Text;

                                control.Attribute = "Read";
                                WorkflowControls activityControls = nextTaskActivity.Controls;
                                if (activityControls != null)
                                {
                                    // SingleOrDefault throws if the activity lists two controls
                                    // with the same name.
                                    var activityControl = activityControls.Where(c => c.Name == currentControl.Name).SingleOrDefault();
                                    if (activityControl != null)
                                    {
                                        control.Attribute = activityControl.Attribute;
                                    }
                                }

                                // The back-reference makes the copied control belong to the new
                                // task rather than the finished one.
                                control.Task = nextTask;

                                nextTask.Controls.Add(control);
                            }

                            // The new task joins the same instance record before that record is
                            // saved.
                            instance.Tasks.Add(nextTask);
                        }

                        // Storage is written before the runtime state changes.
                        StorageService.SaveWorkflowInstance(instance);

                        // SetState only queues the transition on the instance. Under the manual
                        // scheduler it takes effect when RunWorkflow runs the instance below.
                        workflowInstance.SetState(nextTaskName);

                        ManualWorkflowSchedulerService service = runtime.GetService<ManualWorkflowSchedulerService>();
                        if (service != null)
                        {
                            service.RunWorkflow(instanceId);
                        }

                        success = true;
                    }
                }
            }

            // A null current state means the state machine has completed. Otherwise the idle
            // instance is unloaded to the persistence service until a later call loads it again.
            if (workflowInstance.CurrentState != null)
            {
                workflowInstance.WorkflowInstance.TryUnload();
            }

            return success;
        }

        /// <summary>
        /// <para>描述：获取工作流程控件集合。</para>
        /// </summary>
        /// <param name="instanceId">工作流程标识。</param>
        /// <returns>工作流程控件集合。</returns>
        public IList<WorkflowControl> GetWorkflowControls(Guid instanceId)
        {
            // The empty list is replaced by the storage result, which holds the controls of the
            // current state's task that is still Waiting.
            IList<WorkflowControl> controls = new List<WorkflowControl>();

            StateMachineWorkflowInstance workflowInstance = new StateMachineWorkflowInstance(runtime, instanceId);
            controls = StorageService.GetWorkflowControls(instanceId.ToString(), workflowInstance.CurrentStateName, "Waiting");

            return controls;
        }

        /// <summary>
        /// <para>描述：获取工作流程控件集合。</para>
        /// </summary>
        public IList<WorkflowControl> GetWorkflowControls(string template)
        {
            IList<WorkflowControl> controls = new List<WorkflowControl>();

            // Path.GetFileName drops any directory part of the template, so only a file directly
            // inside DefinitionDirectory is read. For example, sub/Form.aspx reads Form.aspx.
            string fileName = Path.Combine(DefinitionDirectory, Path.GetFileName(template));
            if (File.Exists(fileName))
            {
                HtmlDocument document = new HtmlDocument();
                // The second argument makes the load detect the encoding from a byte order mark.
                document.Load(fileName, true);

                // This selects the server controls of an ASP.NET page: elements with an id, a tag
                // name starting with asp: and runat set to server. For example, an asp:TextBox
                // with id Amount and tooltip Total becomes control Amount described as Total.
                HtmlNodeCollection childNodes = document.DocumentNode.SelectNodes("//*[@id and starts-with(name(), 'asp:') and @runat='server']");
                // SelectNodes returns null rather than an empty collection when nothing matches.
                if (childNodes != null)
                {
                    foreach (var node in childNodes)
                    {
                        WorkflowControl control = new WorkflowControl();
                        control.Name = node.Id;
                        control.Description = node.GetAttributeValue("tooltip", "");
                        control.Type = node.Name;
                        // Every control starts as Read. StartWorkflow then overrides the attribute
                        // from the initial task activity's control list.
                        control.Attribute = "Read";

                        controls.Add(control);
                    }
                }
            }

            // A missing template file gives an empty list.
            return controls;
        }

        /// <summary>
        /// <para>描述：获取工作流程定义。</para>
        /// </summary>
        public WorkflowInstance GetWorkflowDefinition(string id)
        {
            WorkflowInstance result = null;

            // The id becomes id.xoml, and GetFileName strips any directory part before the name is
            // joined to DefinitionDirectory.
            string fileName = Path.Combine(DefinitionDirectory, Path.GetFileName(string.Format("{0}.xoml", id)));
            if (File.Exists(fileName))
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, the document loads without fetching external DTDs or entities.
                document.XmlResolver = null;
                document.Load(fileName);

                XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
                // These prefixes must match the namespaces that SaveWorkflowDefinition writes. The
                // a namespace includes the assembly name and version, so markup naming any other
                // version is not matched.
                manager.AddNamespace("x", "http://schemas.microsoft.com/winfx/2006/xaml");
                manager.AddNamespace("a", "clr-namespace:Agile.OA.Workflow.Activities;Assembly=Agile.OA.Workflow, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");

                // Only a root WorkflowActivity that carries a name, both state names and a
                // template counts as a definition. Otherwise null is returned.
                XmlElement rootNode = document.SelectSingleNode("a:WorkflowActivity[@x:Name and @InitialStateName and @CompletedStateName and @Template]", manager) as XmlElement;
                if (rootNode != null)
                {
                    result = new WorkflowInstance();
                    result.Id = Path.GetFileNameWithoutExtension(fileName);
                    result.Name = rootNode.GetAttribute("x:Name");
                    result.Description = rootNode.GetAttribute("Description");
                    result.Template = rootNode.GetAttribute("Template");
                    // A definition has no run times of its own, so the file's creation and last
                    // write times fill the start and finish fields.
                    result.StartTime = File.GetCreationTime(fileName);
                    result.FinishTime = File.GetLastWriteTime(fileName);
                }
            }

            return result;
        }

        /// <summary>
        /// <para>描述：获取所有的工作流程定义。</para>
        /// </summary>
        public IList<WorkflowInstance> GetWorkflowDefinitions()
        {
            IList<WorkflowInstance> instances = new List<WorkflowInstance>();

            // Only .xoml files directly in the directory are read. A file that loads but lacks the
            // required root attributes is skipped, while malformed XML makes the load throw.
            string[] fileNames = Directory.GetFiles(DefinitionDirectory, "*.xoml", SearchOption.TopDirectoryOnly);
            foreach (string fileName in fileNames)
            {
                WorkflowInstance result = GetWorkflowDefinition(Path.GetFileNameWithoutExtension(fileName));
                if (result != null)
                {
                    instances.Add(result);
                }
            }

            return instances;
        }

        /// <summary>
        /// <para>描述：获取可以用于启动的工作流程初始任务。</para>
        /// </summary>
        public IList<WorkflowTask> GetWorkflowInitialTasks(string userId)
        {
            IList<WorkflowTask> tasks = new List<WorkflowTask>();

            // Each definition offers at most one task: its initial-state TaskActivity, and only
            // when the user passes HasPermission on the permissions that task lists.
            string[] fileNames = Directory.GetFiles(DefinitionDirectory, "*.xoml", SearchOption.TopDirectoryOnly);
            foreach (string fileName in fileNames)
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(fileName);

                XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
                manager.AddNamespace("x", "http://schemas.microsoft.com/winfx/2006/xaml");
                manager.AddNamespace("e", "clr-namespace:Agile.OA.Entity;Assembly=Agile.OA.Entity, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
                manager.AddNamespace("a", "clr-namespace:Agile.OA.Workflow.Activities;Assembly=Agile.OA.Workflow, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");

                XmlElement rootNode = document.SelectSingleNode("a:WorkflowActivity[@x:Name and @InitialStateName and @CompletedStateName and @Template]", manager) as XmlElement;
                if (rootNode != null)
                {
                    // The initial task is the first direct child TaskActivity whose x:Name equals
                    // the root's InitialStateName.
                    XmlElement taskNode = rootNode.SelectNodes("a:TaskActivity", manager).Cast<XmlElement>().FirstOrDefault(n => n.GetAttribute("x:Name") == rootNode.GetAttribute("InitialStateName"));
                    if (taskNode != null)
                    {
                        List<WorkflowPermission> permissions = new List<WorkflowPermission>();
                        // Permissions are read from the markup rather than from a loaded workflow,
                        // following the property element layout that SaveWorkflowDefinition
                        // writes.
                        XmlNodeList permissionNodes = taskNode.SelectNodes("a:TaskActivity.Permissions/e:WorkflowPermissions/e:WorkflowPermission", manager);
                        // A definition whose initial task lists no permissions is offered to no
                        // one.
                        if (permissionNodes.Count > 0)
                        {
                            foreach (XmlElement permissionNode in permissionNodes)
                            {
                                WorkflowPermission permission = new WorkflowPermission();
                                permission.Id = permissionNode.GetAttribute("Id");
                                permission.Name = permissionNode.GetAttribute("Name");
                                permission.Type = permissionNode.GetAttribute("Type");

                                permissions.Add(permission);
                            }

                            if (StorageService.HasPermission(permissions, userId) == true)
                            {
                                WorkflowInstance instance = new WorkflowInstance();
                                // Unlike in GetWorkflowDefinition, the id keeps the .xoml
                                // extension, which is the form StartWorkflow takes as its file
                                // name.
                                instance.Id = Path.GetFileName(fileName);
                                instance.Name = rootNode.GetAttribute("x:Name");
                                instance.Description = rootNode.GetAttribute("Description");
                                instance.Template = rootNode.GetAttribute("Template");
                                // The instance and task are built only to describe the choice and
                                // are not stored. The task links back to its instance.
                                instance.Tasks = new List<WorkflowTask>();
                                WorkflowTask task = new WorkflowTask();
                                task.Name = taskNode.GetAttribute("x:Name");
                                task.Description = taskNode.GetAttribute("Description");
                                task.Instance = instance;
                                instance.Tasks.Add(task);
                                tasks.Add(task);
                            }
                        }
                    }
                }
            }

            return tasks;
        }

        /// <summary>
        /// <para>描述：获取工作流程实例。</para>
        /// </summary>
        /// <returns>工作流程实例。</returns>
        public WorkflowInstance GetWorkflowInstance(Guid id)
        {
            // Instances are keyed in storage by the Guid's string form.
            return StorageService.GetWorkflowInstance(id.ToString());
        }
        /// <summary>
        /// <para>描述：获取工作流程布局。</para>
        /// </summary>
        public string GetWorkflowLayout(string id)
        {
            // An empty string is returned when the definition has no layout file.
            string layout = "";

            string fileName = Path.Combine(DefinitionDirectory, Path.GetFileName(string.Format("{0}.layout", id)));
            if (File.Exists(fileName))
            {
                // The layout is the diagram markup that SaveWorkflowDefinition saved.
                layout = File.ReadAllText(fileName, Encoding.UTF8);
            }

            return layout;
        }

        /// <summary>
        /// <para>描述：获取工作流程下一任务集合。</para>
        /// </summary>
        public IList<WorkflowTask> GetWorkflowNextTasks(Guid instanceId)
        {
            IList<WorkflowTask> tasks = new List<WorkflowTask>();

            StateMachineWorkflowInstance workflowInstance = new StateMachineWorkflowInstance(runtime, instanceId);
            WorkflowActivity workflowActivity = workflowInstance.StateMachineWorkflow as WorkflowActivity;
            if (workflowActivity != null)
            {
                // PossibleStateTransitions lists the states the current state can move to through
                // its SetStateActivity targets. Each TaskActivity among them becomes a choice for
                // FinishWorkflow's nextTaskName.
                foreach (string item in workflowInstance.PossibleStateTransitions)
                {
                    TaskActivity taskActivity = workflowActivity.GetActivityByName(item) as TaskActivity;
                    if (taskActivity != null)
                    {
                        WorkflowTask task = new WorkflowTask();
                        task.Name = taskActivity.Name;
                        // A task with no description shows its name instead.
                        task.Description = string.IsNullOrEmpty(taskActivity.Description) ? taskActivity.Name : taskActivity.Description;
                        tasks.Add(task);
                    }
                }
            }

            return tasks;
        }

        /// <summary>
        /// <para>描述：获取当前运行中的工作流程实例。</para>
        /// </summary>
        public IList<WorkflowInstance> GetWorkflowRunningInstances()
        {
            return StorageService.GetWorkflowRunningInstances();
        }

        /// <summary>
        /// <para>描述：获取工作流程当前的任务。</para>
        /// </summary>
        public WorkflowTask GetWorkflowTask(Guid instanceId)
        {
            WorkflowTask task = null;

            StateMachineWorkflowInstance workflowInstance = new StateMachineWorkflowInstance(runtime, instanceId);
            StateMachineWorkflowActivity workflowActivity = workflowInstance.StateMachineWorkflow;
            // Storage here comes from the runtime's service container, not from the StorageService
            // property.
            IWorkflowStorageService storageService = runtime.GetService<IWorkflowStorageService>();
            WorkflowInstance instance = storageService.GetWorkflowInstance(instanceId.ToString());
            if (instance != null)
            {
                // The current task is the stored one named after the current state that is still
                // Waiting. The result is null if the record is missing or holds no such task.
                task = (instance.Tasks as List<WorkflowTask>).Find(workflowTask => workflowTask.Name == workflowActivity.CurrentStateName && workflowTask.Status == "Waiting");
            }

            return task;
        }

        /// <summary>
        /// <para>描述：获取工作流程完整任务集合。</para>
        /// </summary>
        public IList<WorkflowTask> GetWorkflowTasks(Guid instanceId)
        {
            IList<WorkflowTask> tasks = new List<WorkflowTask>();

            StateMachineWorkflowInstance workflowInstance = new StateMachineWorkflowInstance(runtime, instanceId);
            // States lists every state of the workflow, not only the visited ones, so the result
            // describes the full set of tasks whatever the current state is.
            foreach (var item in workflowInstance.States)
            {
                TaskActivity taskActivity = item as TaskActivity;
                if (taskActivity != null)
                {
                    WorkflowTask task = new WorkflowTask();
                    task.Name = taskActivity.Name;
                    task.Description = string.IsNullOrEmpty(taskActivity.Description) ? taskActivity.Name : taskActivity.Description;
                    tasks.Add(task);
                }
            }

            return tasks;
        }

        /// <summary>
        /// <para>描述：获取工作流程模板名称集合。</para>
        /// </summary>
        public IList<string> GetWorkflowTemplates()
        {
            IList<string> templates = new List<string>();

            // Templates are the .aspx pages directly in the definition directory, returned as bare
            // file names, which is the form GetWorkflowControls reads.
            string[] fileNames = Directory.GetFiles(DefinitionDirectory, "*.aspx", SearchOption.TopDirectoryOnly);
            foreach (string fileName in fileNames)
            {
                templates.Add(Path.GetFileName(fileName));
            }

            return templates;
        }

        /// <summary>
        /// <para>描述：获取待办工作计划集合。</para>
        /// </summary>
        public IList<WorkflowTask> GetWorkflowWaitingTasks(string userId)
        {
            IList<WorkflowTask> tasks = new List<WorkflowTask>();
            IList<string> instanceStatuses = new List<string>();
            instanceStatuses.Add("Created");
            instanceStatuses.Add("Running");
            // Candidates are the Waiting tasks of instances that are Created or Running. Tasks of
            // suspended, terminated and completed instances are left out.
            IList<WorkflowTask> sourceTasks = StorageService.GetWorkflowTasks(instanceStatuses, "Waiting");
            foreach (var item in sourceTasks)
            {
                // Each candidate's workflow is fetched to find the TaskActivity of the same name,
                // and that activity's permissions decide whether this user sees the task. The
                // task's current assignee is not compared.
                StateMachineWorkflowInstance workflowInstance = new StateMachineWorkflowInstance(runtime, new Guid(item.Instance.Id));
                WorkflowActivity workflowActivity = workflowInstance.StateMachineWorkflow as WorkflowActivity;
                if (workflowActivity != null)
                {
                    TaskActivity taskActivity = workflowActivity.GetActivityByName(item.Name) as TaskActivity;
                    if ((taskActivity != null) && StorageService.HasPermission(taskActivity.Permissions, userId) == true)
                    {
                        tasks.Add(item);
                    }
                }
            }

            return tasks;
        }

        /// <summary>
        /// <para>描述：删除工作流程定义。</para>
        /// </summary>
        public void RemoveWorkflowDefinitions(IList<string> ids)
        {
            // For each id, both id.xoml and id.layout are deleted when present. Missing files are
            // ignored, and stored instances are not touched.
            foreach (var item in ids)
            {
                //删除工作流程定义
                string fileName = Path.Combine(DefinitionDirectory, Path.GetFileName(string.Format("{0}.xoml", item)));
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                //删除工作流程布局
                string layoutFileName = Path.Combine(DefinitionDirectory, Path.GetFileName(string.Format("{0}.layout", item)));
                if (File.Exists(layoutFileName))
                {
                    File.Delete(layoutFileName);
                }
            }
        }

        /// <summary>
        /// <para>描述：重新开始运行工作流程实例。</para>
        /// </summary>
        public void ResumeWorkflow(Guid instanceId)
        {
            // The stored status is saved as Running before the runtime instance is resumed.
            System.Workflow.Runtime.WorkflowInstance workflow = runtime.GetWorkflow(instanceId);
            if (workflow != null)
            {
                WorkflowInstance instance = GetWorkflowInstance(instanceId);
                if (instance != null)
                {
                    instance.Status = "Running";
                    StorageService.SaveWorkflowInstance(instance);
                }

                workflow.Resume();
            }
        }

        /// <summary>
        /// <para>描述：保存工作流程。</para>
        /// </summary>
        public void SaveWorkflow(Guid instanceId, IDictionary<string, string> controls, string userId)
        {
            // The lookup is the same as in FinishWorkflow, but the task stays Waiting. Only the
            // control texts change, plus the assignee for a permitted other user, and the state
            // machine is not moved.
            StateMachineWorkflowInstance workflowInstance = new StateMachineWorkflowInstance(runtime, instanceId);
            WorkflowActivity workflowActivity = workflowInstance.StateMachineWorkflow as WorkflowActivity;
            if (workflowActivity != null)
            {
                TaskActivity taskActivity = workflowInstance.CurrentState as TaskActivity;
                if (taskActivity != null)
                {
                    WorkflowTask waitingTask = StorageService.GetWorkflowTask(instanceId.ToString(), taskActivity.Name, "Waiting");
                    if (waitingTask != null)
                    {
                        // A user who is neither assigned nor permitted changes nothing, yet the
                        // unchanged task is still saved below.
                        if (waitingTask.UserId == userId)
                        {
                            if (controls != null)
                            {
                                foreach (WorkflowControl control in waitingTask.Controls)
                                {
                                    if (controls.ContainsKey(control.Name))
                                    {
                                        control.Text = controls[control.Name];
                                    }
                                }
                            }
                        }
                        else if (StorageService.HasPermission(taskActivity.Permissions, userId) == true)
                        {
                            waitingTask.UserId = userId;
                            User user = StorageService.GetUser(userId);
                            if (user != null)
                            {
                                waitingTask.UserName = user.Name;
                            }
                            if (controls != null)
                            {
                                foreach (WorkflowControl control in waitingTask.Controls)
                                {
                                    if (controls.ContainsKey(control.Name))
                                    {
                                        control.Text = controls[control.Name];
                                    }
                                }
                            }
                        }

                        // Only the task is saved, not the whole instance as in FinishWorkflow.
                        StorageService.SaveWorkflowTask(waitingTask);
                    }
                }
            }
        }

        /// <summary>
        /// <para>描述：保存工作流程定义。</para>
        /// </summary>
        public void SaveWorkflowDefinition(WorkflowInstance instance, string diagram)
        {
            // The .xoml markup is built as text from the diagram and written together with the
            // layout. Nothing is written unless the diagram holds task shapes and both an Initial
            // and a Completed oval.
            StringBuilder builder = new StringBuilder();

            HtmlDocument document = new HtmlDocument();
            // Removing the v: prefix turns VML tags such as v:oval into oval, so plain XPath names
            // match them.
            document.LoadHtml(diagram.Replace("v:", ""));
            // Ovals and rounded rectangles are the tasks, and the lines between them are the
            // transitions.
            HtmlNodeCollection taskNodes = document.DocumentNode.SelectNodes("oval|roundrect");
            if (taskNodes != null)
            {
                //头
                HtmlNode initialNode = document.DocumentNode.SelectSingleNode("oval[contains(@class, 'Initial')]");
                HtmlNode completedNode = document.DocumentNode.SelectSingleNode("oval[contains(@class, 'Completed')]");
                if ((initialNode != null) && (completedNode != null))
                {
                    builder.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                    // The declared namespaces must match the prefixes that GetWorkflowDefinition
                    // and GetWorkflowInitialTasks query. Doubled braces make string.Format emit a
                    // literal {x:Null}. Instance fields are escaped directly, and diagram texts go
                    // through ToAttribute.
                    builder.AppendFormat("<a:WorkflowActivity x:Name=\"{0}\" Description=\"{1}\" DynamicUpdateCondition=\"{{x:Null}}\" InitialStateName=\"{2}\" CompletedStateName=\"{3}\" Template=\"{4}\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/workflow\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" xmlns:e=\"clr-namespace:Agile.OA.Entity;Assembly=Agile.OA.Entity, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null\" xmlns:w=\"clr-namespace:Agile.OA.Workflow;Assembly=Agile.OA.Workflow, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null\" xmlns:a=\"clr-namespace:Agile.OA.Workflow.Activities;Assembly=Agile.OA.Workflow, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null\">", SecurityElement.Escape(instance.Name), SecurityElement.Escape(instance.Description), ToAttribute(initialNode.InnerText), ToAttribute(completedNode.InnerText), SecurityElement.Escape(instance.Template));
                    builder.AppendLine();

                    //内容
                    int count = 1;
                    // count runs across all tasks rather than per task, so every transition gets
                    // unique activity and event names. For example, task A with two lines and task
                    // B with one yield numbers 1, 2 and 3.
                    foreach (var node in taskNodes)
                    {
                        // A shape's text becomes the state name that lines and FinishWorkflow
                        // refer to, and its title becomes the description.
                        builder.AppendFormat("\t<a:TaskActivity x:Name=\"{0}\" Description=\"{1}\">", ToAttribute(node.InnerText), ToAttribute(node.GetAttributeValue("title", "")));
                        builder.AppendLine();

                        //控件权限
                        string[] controls = node.GetAttributeValue("controls", "").Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        // The controls attribute holds entries separated by |, each in the form
                        // name,type,attribute. Entries that do not split into exactly three
                        // non-empty parts are dropped, and an empty attribute writes no Controls
                        // element.
                        if (controls.Length > 0)
                        {
                            builder.AppendLine("\t\t<a:TaskActivity.Controls>");
                            builder.AppendLine("\t\t\t<e:WorkflowControls>");
                            foreach (var itemControl in controls)
                            {
                                string[] target = itemControl.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                if (target.Length == 3)
                                {
                                    // Only the name, type and attribute come from the diagram; id,
                                    // description, text and task are written as null.
                                    builder.AppendFormat("\t\t\t\t<e:WorkflowControl Id=\"{{x:Null}}\" Name=\"{0}\" Type=\"{1}\" Description=\"{{x:Null}}\" Text=\"{{x:Null}}\" Attribute=\"{2}\" Task=\"{{x:Null}}\" />", ToAttribute(target[0]), ToAttribute(target[1]), ToAttribute(target[2]));
                                    builder.AppendLine();
                                }
                            }
                            builder.AppendLine("\t\t\t</e:WorkflowControls>");
                            builder.AppendLine("\t\t</a:TaskActivity.Controls>");
                        }

                        //工作权限
                        string[] permissions = node.GetAttributeValue("permissions", "").Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        // Permissions use the same format, with entries separated by | and each in
                        // the form Id,Name,Type. Only entries with exactly three parts are
                        // written.
                        if (permissions.Length > 0)
                        {
                            builder.AppendLine("\t\t<a:TaskActivity.Permissions>");
                            builder.AppendLine("\t\t\t<e:WorkflowPermissions>");
                            foreach (var itemPermission in permissions)
                            {
                                string[] target = itemPermission.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                if (target.Length == 3)
                                {
                                    builder.AppendFormat("\t\t\t\t<e:WorkflowPermission Id=\"{0}\" Name=\"{1}\" Type=\"{2}\" />", ToAttribute(target[0]), ToAttribute(target[1]), ToAttribute(target[2]));
                                    builder.AppendLine();
                                }
                            }
                            builder.AppendLine("\t\t\t</e:WorkflowPermissions>");
                            builder.AppendLine("\t\t</a:TaskActivity.Permissions>");
                        }

                        //任务转换
                        HtmlNodeCollection lineNodes = document.DocumentNode.SelectNodes(string.Format("line[@fromelement='{0}']", node.Id));
                        // Each line starting at this shape becomes one EventDrivenActivity. A
                        // ManualActivity waits for its own event name through IManualService, then
                        // a SetStateActivity moves to the state of the shape the line points to.
                        // Lines whose toelement matches no shape are skipped.
                        if (lineNodes != null)
                        {
                            foreach (var lineNode in lineNodes)
                            {
                                HtmlNode toNode = document.DocumentNode.SelectSingleNode(string.Format("(oval|roundrect)[@id='{0}']", lineNode.GetAttributeValue("toelement", "")));
                                if (toNode != null)
                                {
                                    builder.AppendFormat("\t\t<EventDrivenActivity x:Name=\"eventDrivenActivity{0}\">", count);
                                    builder.AppendLine();
                                    builder.AppendFormat("\t\t\t<a:ManualActivity Roles=\"{{x:Null}}\" x:Name=\"manualActivity{0}\" EventName=\"Waiting{0}\" InterfaceType=\"{{x:Type w:IManualService}}\" />", count);
                                    builder.AppendLine();
                                    builder.AppendFormat("\t\t\t<SetStateActivity x:Name=\"setStateActivity{0}\" TargetStateName=\"{1}\" />", count, ToAttribute(toNode.InnerText));
                                    builder.AppendLine();
                                    builder.AppendLine("\t\t</EventDrivenActivity>");

                                    // The number advances only when a transition is actually
                                    // written.
                                    count++;
                                }
                            }
                        }

                        builder.AppendLine("\t</a:TaskActivity>");
                    }

                    //尾
                    builder.Append("</a:WorkflowActivity>");

                    //保存工作流程定义
                    File.WriteAllText(Path.Combine(DefinitionDirectory, Path.GetFileName(string.Format("{0}.xoml", instance.Id))), builder.ToString(), Encoding.UTF8);

                    //保存流程布局
                    File.WriteAllText(Path.Combine(DefinitionDirectory, Path.GetFileName(string.Format("{0}.layout", instance.Id))), diagram.Replace(" ui-draggable", ""), Encoding.UTF8);
                }
            }
        }

        /// <summary>
        /// <para>描述：启动新的工作流程。</para>
        /// </summary>
        public Guid StartWorkflow(string workflowName, string userId)
        {
            // Guid.Empty is returned when the file is missing or the created root is not the
            // custom WorkflowActivity.
            Guid instanceId = Guid.Empty;

            // workflowName is a file name, such as the .xoml-suffixed id that
            // GetWorkflowInitialTasks returns, and any directory part is dropped.
            string fileName = Path.Combine(DefinitionDirectory, Path.GetFileName(workflowName));
            if (File.Exists(fileName))
            {
                // The markup is read into memory and given to CreateWorkflow, which builds the
                // instance from the .xoml without compiled workflow types.
                XmlReader reader = XmlReader.Create(new StringReader(File.ReadAllText(fileName)));
                System.Workflow.Runtime.WorkflowInstance workflow = runtime.CreateWorkflow(reader);
                workflow.Start();
                ManualWorkflowSchedulerService schedulerService = runtime.GetService<ManualWorkflowSchedulerService>();
                // Under the manual scheduler, Start alone runs nothing. RunWorkflow executes the
                // instance until it idles in its initial state, so CurrentState below is set.
                schedulerService.RunWorkflow(workflow.InstanceId);

                WorkflowActivity workflowActivity = workflow.GetWorkflowDefinition() as WorkflowActivity;
                if (workflowActivity != null)
                {
                    WorkflowInstance instance = new WorkflowInstance();
                    instance.Id = workflow.InstanceId.ToString();
                    instance.Name = workflowActivity.Name;
                    instance.Description = workflowActivity.Description;
                    instance.Template = workflowActivity.Template;
                    instance.StartTime = DateTime.Now;
                    // The record starts as Created, and FinishWorkflow changes it to Running or
                    // Completed.
                    instance.Status = "Created";

                    instance.Tasks = new List<WorkflowTask>();

                    StateMachineWorkflowInstance workflowInstance = new StateMachineWorkflowInstance(runtime, workflow.InstanceId);
                    TaskActivity taskActivity = workflowInstance.CurrentState as TaskActivity;
                    if (taskActivity != null)
                    {
                        WorkflowTask task = new WorkflowTask();
                        task.Name = taskActivity.Name;
                        task.Description = taskActivity.Description;
                        task.Type = "Initial";
                        task.StartTime = DateTime.Now;
                        task.Status = "Waiting";
                        // The starting user is assigned the initial task at once.
                        task.UserId = userId;
                        User user = StorageService.GetUser(userId);
                        if (user != null)
                        {
                            task.UserName = user.Name;
                        }
                        task.Instance = instance;

                        // The task's controls are all the server controls of the template, each
                        // Read unless the initial activity lists it with another attribute.
                        // SingleOrDefault throws on duplicate names.
                        IList<WorkflowControl> controls = GetWorkflowControls(instance.Template);
                        foreach (WorkflowControl control in controls)
                        {
                            WorkflowControls activityControls = taskActivity.Controls;
                            if (activityControls != null)
                            {
                                var activityControl = activityControls.Where(c => c.Name == control.Name).SingleOrDefault();
                                if (activityControl != null)
                                {
                                    control.Attribute = activityControl.Attribute;
                                }
                            }

                            control.Task = task;
                        }
                        task.Controls = controls;

                        instance.Tasks.Add(task);
                    }

                    // The record is saved even when the current state is not a TaskActivity, and
                    // in that case it holds no task.
                    StorageService.SaveWorkflowInstance(instance);

                    // An instance that has not completed is unloaded to persistence until a later
                    // call loads it again.
                    if (workflowInstance.CurrentState != null)
                    {
                        workflow.TryUnload();
                    }

                    instanceId = workflow.InstanceId;
                }

                reader.Close();
            }

            return instanceId;
        }

        /// <summary>
        /// <para>描述：挂起工作流程实例。</para>
        /// </summary>
        public void SuspendWorkflow(Guid instanceId)
        {
            // The stored status becomes Suspended before the runtime instance is suspended with an
            // empty reason, and GetWorkflowWaitingTasks then leaves out its tasks.
            System.Workflow.Runtime.WorkflowInstance workflow = runtime.GetWorkflow(instanceId);
            if (workflow != null)
            {
                WorkflowInstance instance = GetWorkflowInstance(instanceId);
                if (instance != null)
                {
                    instance.Status = "Suspended";
                    StorageService.SaveWorkflowInstance(instance);
                }

                workflow.Suspend("");
            }
        }

        /// <summary>
        /// <para>描述：终止工作流程实例。</para>
        /// </summary>
        public void TerminateWorkflow(Guid instanceId)
        {
            // Terminated is stored first, then the runtime instance ends with an empty reason. Its
            // Waiting tasks stay in storage but are no longer listed as waiting work.
            System.Workflow.Runtime.WorkflowInstance workflow = runtime.GetWorkflow(instanceId);
            if (workflow != null)
            {
                WorkflowInstance instance = GetWorkflowInstance(instanceId);
                if (instance != null)
                {
                    instance.Status = "Terminated";
                    StorageService.SaveWorkflowInstance(instance);
                }

                workflow.Terminate("");
            }
        }

        /// <summary>
        /// <para>描述：把结构图中的文本 (可含 HTML 实体) 转为工作流程定义中的属性值。</para>
        /// </summary>
        private static string ToAttribute(string text)
        {
            // Diagram text may carry HTML entities, so they are decoded first and the result is
            // escaped once for an XML attribute. For example, A &amp; B becomes A & B and then A
            // &amp; B, never A &amp;amp; B.
            return SecurityElement.Escape(HtmlEntity.DeEntitize(text));
        }
        #endregion
    }
}
