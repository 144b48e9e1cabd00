// Stand-in for the Windows Runtime: Windows.ApplicationModel.Background (task registrations kept in the process).
using System;
using System.Collections.Generic;

namespace Windows.ApplicationModel.Background
{
    public interface IBackgroundTrigger
    {
    }

    public interface IBackgroundCondition
    {
    }

    /// <summary>
    /// Numbered from 0 here, whereas in Windows Invalid is 0.
    /// </summary>
    public enum SystemTriggerType
    {
        InternetAvailable,
        TimeZoneChange
    }

    public enum SystemConditionType
    {
        InternetAvailable
    }

    public sealed class SystemTrigger : IBackgroundTrigger
    {
        /// <summary>
        /// The trigger type and oneShot are dropped; unlike Windows, this trigger exposes no
        /// TriggerType or OneShot property.
        /// </summary>
        public SystemTrigger(SystemTriggerType triggerType, bool oneShot)
        {
        }
    }

    public sealed class SystemCondition : IBackgroundCondition
    {
        public SystemCondition(SystemConditionType conditionType)
        {
        }
    }

    public interface IBackgroundTaskRegistration
    {
        string Name { get; }
        void Unregister(bool cancelTask);
    }

    /// <summary>The host runs no tasks: the trigger and conditions are taken and not kept.</summary>
    public sealed class BackgroundTaskBuilder
    {
        public string Name { get; set; }
        public string TaskEntryPoint { get; set; }

        public void SetTrigger(IBackgroundTrigger trigger)
        {
        }

        public void AddCondition(IBackgroundCondition condition)
        {
        }

        public BackgroundTaskRegistration Register()
        {
            return BackgroundTaskRegistration.Add(Name);
        }
    }

    public sealed class BackgroundTaskRegistration : IBackgroundTaskRegistration
    {
        private static readonly Dictionary<Guid, IBackgroundTaskRegistration> s_tasks = new Dictionary<Guid, IBackgroundTaskRegistration>();

        private BackgroundTaskRegistration()
        {
        }

        /// <summary>A copy of the registered tasks, so unregistering while enumerating is safe.</summary>
        public static IReadOnlyDictionary<Guid, IBackgroundTaskRegistration> AllTasks
        {
            get
            {
                lock (s_tasks)
                {
                    return new Dictionary<Guid, IBackgroundTaskRegistration>(s_tasks);
                }
            }
        }

        public Guid TaskId { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// cancelTask is ignored here; Windows would also cancel running instances when it is true.
        /// </summary>
        public void Unregister(bool cancelTask)
        {
            lock (s_tasks)
            {
                s_tasks.Remove(TaskId);
            }
        }

        internal static BackgroundTaskRegistration Add(string name)
        {
            var registration = new BackgroundTaskRegistration
            {
                TaskId = Guid.NewGuid(),
                Name = name
            };
            lock (s_tasks)
            {
                s_tasks.Add(registration.TaskId, registration);
            }
            return registration;
        }
    }
}
