namespace BackgroundTasks_MetricCollection
{
    /// <summary>
    /// Collects usage events.
    /// </summary>
    public interface IMetricCollectionAgent
    {
        void AddEvent(MetricEvent metricEvent);
    }
}
