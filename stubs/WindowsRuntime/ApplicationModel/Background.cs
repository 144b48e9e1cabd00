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

    public sealed class BackgroundTaskBuilder
    {
        private readonly List<IBackgroundCondition> _conditions = new List<IBackgroundCondition>();
        private IBackgroundTrigger _trigger;

        public string Name { get; set; }
        public string TaskEntryPoint { get; set; }

        public void SetTrigger(IBackgroundTrigger trigger)
        {
            _trigger = trigger;
        }

        public void AddCondition(IBackgroundCondition condition)
        {
            _conditions.Add(condition);
        }

        public BackgroundTaskRegistration Register()
        {
            return BackgroundTaskRegistration.Add(Name, TaskEntryPoint, _trigger, _conditions.ToArray());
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
        public IBackgroundTrigger Trigger { get; private set; }

        /// <summary>Host state: what the builder was given.</summary>
        public string TaskEntryPoint { get; private set; }
        public IReadOnlyList<IBackgroundCondition> Conditions { get; private set; }

        public void Unregister(bool cancelTask)
        {
            lock (s_tasks)
            {
                s_tasks.Remove(TaskId);
            }
        }

        internal static BackgroundTaskRegistration Add(string name, string entryPoint, IBackgroundTrigger trigger,
            IReadOnlyList<IBackgroundCondition> conditions)
        {
            var registration = new BackgroundTaskRegistration
            {
                TaskId = Guid.NewGuid(),
                Name = name,
                TaskEntryPoint = entryPoint,
                Trigger = trigger,
                Conditions = conditions
            };
            lock (s_tasks)
            {
                s_tasks.Add(registration.TaskId, registration);
            }
            return registration;
        }
    }
}
