// Stand-in for the Windows Task Scheduler, which the NuGet package TaskScheduler drives through COM
// and which is not on machines other than Windows. Only the members that SpsAutostart calls. Each
// registered task is kept as a small text file under the user's application data, so GetTask finds
// it again in a later run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Win32.TaskScheduler
{
    public enum TaskLogonType
    {
        InteractiveToken = 3
    }

    public enum TaskCreation
    {
        CreateOrUpdate = 6
    }

    public class TaskService
    {
        public static TaskService Instance { get; } = new TaskService();

        public TaskFolder RootFolder { get; } = new TaskFolder();

        /// <summary>
        /// Null when no task of that name was registered.
        /// </summary>
        public Task GetTask(string taskPath)
        {
            string file = TaskFolder.FileOf(taskPath);
            return File.Exists(file) ? new Task(file) : null;
        }

        public TaskDefinition NewTask() => new TaskDefinition();
    }

    public class TaskFolder
    {
        internal static string FileOf(string taskPath) =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TaskScheduler", taskPath + ".task");

        public Task RegisterTaskDefinition(string path, TaskDefinition definition, TaskCreation createType,
            string userId, string password, TaskLogonType logonType, string sddl)
        {
            string file = FileOf(path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            List<string> lines = new List<string> { "Name=" + path, "UserId=" + definition.Principal.UserId,
                "Description=" + definition.RegistrationInfo.Description };
            lines.AddRange(definition.Triggers.Select(t => string.Format("LogonTrigger={0} {1}", t.UserId, t.Delay)));
            lines.AddRange(definition.Actions.Select(a => "Action=" + a));
            lines.Add("Enabled=" + true);
            File.WriteAllLines(file, lines);
            return new Task(file);
        }
    }

    public class Task
    {
        private readonly string _file;

        internal Task(string file)
        {
            _file = file;
        }

        /// <summary>
        /// Read from and written back to the task's file.
        /// </summary>
        public bool Enabled
        {
            get => File.ReadAllLines(_file).Contains("Enabled=" + true);
            set => File.WriteAllLines(_file, File.ReadAllLines(_file).Select(l => l.StartsWith("Enabled=") ? "Enabled=" + value : l));
        }
    }

    public class TaskDefinition
    {
        public string Data { get; set; }
        public TaskPrincipal Principal { get; } = new TaskPrincipal();
        public TaskRegistrationInfo RegistrationInfo { get; } = new TaskRegistrationInfo();
        public TaskSettings Settings { get; } = new TaskSettings();
        public List<LogonTrigger> Triggers { get; } = new List<LogonTrigger>();
        public List<string> Actions { get; } = new List<string>();
    }

    public class TaskPrincipal
    {
        public string UserId { get; set; }
        public TaskLogonType LogonType { get; set; }
    }

    public class TaskRegistrationInfo
    {
        public string Author { get; set; }
        public string Description { get; set; }
    }

    public class TaskSettings
    {
        public bool DisallowStartIfOnBatteries { get; set; }
        public bool StopIfGoingOnBatteries { get; set; }
        public TimeSpan ExecutionTimeLimit { get; set; }
        public bool AllowHardTerminate { get; set; }
    }

    public class LogonTrigger
    {
        public bool Enabled { get; set; }
        public TimeSpan Delay { get; set; }
        public string UserId { get; set; }
    }
}
