using System.Collections.Generic;

namespace BackgroundTasks_MetricCollection
{
    /// <summary>
    /// Keeps the usage events it is given, in order.
    /// </summary>
    public sealed class MetricCollectionAgent : IMetricCollectionAgent
    {
        private readonly List<MetricEvent> _events = new List<MetricEvent>();

        public IReadOnlyList<MetricEvent> Events
        {
            get { return _events; }
        }

        public void AddEvent(MetricEvent metricEvent)
        {
            _events.Add(metricEvent);
        }
    }
}
