using System.Linq;
using Windows.ApplicationModel.Background;

namespace Common.Utilities.Wrappers.Metro
{
    public static class BackgroundTaskRegistrar
    {
        /// <summary>
        /// Enrolls a background task for execution purpose.
        /// The task is registered only if no task with the same name is registered yet.
        /// https://msdn.microsoft.com/en-us/library/windows/apps/windows.applicationmodel.background.backgroundtasktrigger
        /// </summary>
        public static void Enroll(string taskEntryPoint, string taskName, IBackgroundTrigger trigger, IBackgroundCondition condition)
        {
            // A whitespace-only entry point is rejected, but a whitespace-only name is not.
            // Rejected input and a null trigger return silently without registering or throwing.
            if (!string.IsNullOrWhiteSpace(taskEntryPoint) && !string.IsNullOrEmpty(taskName))
            {
                if (trigger != null && !IsTaskAlreadyRegistered(taskName))
                {
                    RegisterBackgroundTask(taskEntryPoint, taskName, trigger, condition);
                }
            }
        }

       
        private static bool IsTaskAlreadyRegistered(string taskName)
        {
            // Matching is by name only, so an existing task with this name is kept even if its
            // entry point or trigger differ.
            return BackgroundTaskRegistration.AllTasks.Any(task =>

                     (task.Value != null &&
                         task.Value.Name == taskName)
            );
        }

        /// <summary>
        /// Instantiates a background task, takes an actionable trigger and a rule condition and provisions the background task,
        /// and registers the task with Windows.
        /// </summary>
        private static void RegisterBackgroundTask(string taskEntryPoint, string name, IBackgroundTrigger trigger, IBackgroundCondition condition)
        {
            BackgroundTaskBuilder builder = new BackgroundTaskBuilder();
            builder.Name = name;
            builder.TaskEntryPoint = taskEntryPoint;

            if (trigger != null)
            {
                // Specify the background task to run when the trigger fires.
                builder.SetTrigger(trigger);

            }
            // The condition is optional; null registers the task without one.
            if (condition != null)
            {
                builder.AddCondition(condition);
            }

            builder.Register();

        }

        private static void UnregisterAllBackgroundTasks()
        {
            // Loop through all background tasks
            foreach (var task in BackgroundTaskRegistration.AllTasks)
            {
                // Unregister the background task
                if (task.Value != null)
                {
                    // Passing true also cancels instances of the task that are running now.
                    task.Value.Unregister(true);

                }

            }
        }
    }
}
