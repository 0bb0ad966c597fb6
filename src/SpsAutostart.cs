using Microsoft.Win32.TaskScheduler;
using System;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;

namespace sps_signer
{
    /// <summary>
    /// One scheduled task per Windows user, started at that user's logon in an interactive session.
    /// </summary>
    public static class SpsAutostart
    {
        private static string _name = "SvedAutorun";
        private static string _desc = "Автозапуск АП СВЭД";

        public static void CreateTask()
        {
            // используем текущего пользователя
            var CurrentUser = WindowsIdentity.GetCurrent().Name;
            var TaskName = TaskNameByUser(CurrentUser);
            var TaskService = Microsoft.Win32.TaskScheduler.TaskService.Instance;
            var RootFolder = TaskService.RootFolder;
            // An existing task is only re-enabled, so its path and settings stay as first
            // registered.
            var task = TaskService.GetTask(TaskName);
            if (task != null) // запись уже есть, включим её
            {
                task.Enabled = true;
                return;
            }
            // создаем новую задачу
            var AppPath = Path.GetFullPath(Application.ExecutablePath);
            var taskDef = TaskService.NewTask();
            taskDef.Data = TaskName;
            taskDef.Principal.UserId = CurrentUser; // запуск от имени этого пользователя
            taskDef.Principal.LogonType = TaskLogonType.InteractiveToken; // выполнить, только когда вход этого пользователя выполнен
            taskDef.RegistrationInfo.Author = CurrentUser;
            taskDef.RegistrationInfo.Description = _desc;
            // Lets the task start and keep running on battery power.
            taskDef.Settings.DisallowStartIfOnBatteries = false;
            taskDef.Settings.StopIfGoingOnBatteries = false;
            // A long limit keeps the scheduler's default execution limit from stopping the tray
            // application.
            taskDef.Settings.ExecutionTimeLimit = TimeSpan.FromDays(720); // два года (может везде не работать такой долгий запуск)
            taskDef.Settings.AllowHardTerminate = false;

            var logonTrigger = new LogonTrigger
            {
                Enabled = true,
                Delay = new TimeSpan(0, 0, 10), // задержка после входа, чтобы Гуй успел запуститься (в противном случае падает)
                UserId = CurrentUser
            };
            taskDef.Triggers.Add(logonTrigger); // при входе этого пользователя (это может быть запуск в его сеансе внутри терминального сервера)
            taskDef.Actions.Add(AppPath);

            // Failures are shown, not thrown, so the caller still saves the autostart setting.
            try
            {
                RootFolder.RegisterTaskDefinition(TaskName, taskDef, TaskCreation.CreateOrUpdate,
                    null, null, TaskLogonType.InteractiveToken, null); // выполнить, только когда вход этого пользователя выполнен
            }
            catch (Exception e)
            {
                MessageBox.Show(null, e.Message, "Ошибка планировщика задач", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Disables rather than deletes, so CreateTask can re-enable the same task.
        /// </summary>
        public static void DeleteTask()
        {
            // удаляем задачу
            var CurrentUser = WindowsIdentity.GetCurrent().Name;
            var TaskName = TaskNameByUser(CurrentUser);
            var task = Microsoft.Win32.TaskScheduler.TaskService.Instance.GetTask(TaskName);
            if (task != null) // запись есть, выключим его
            {
                task.Enabled = false;
            }
        }

        private static string TaskNameByUser(string user)
        {
            var parts = user.Split('\\');
            var shortname = parts[parts.GetUpperBound(0)];
            return _name + "_" + shortname;
        }
    }
}
