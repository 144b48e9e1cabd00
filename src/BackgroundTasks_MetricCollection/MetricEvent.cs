namespace BackgroundTasks_MetricCollection
{
    /// <summary>
    /// One usage event: what happened, and to which section.
    /// </summary>
    public sealed class MetricEvent
    {
        private MetricEvent(string name, string sectionId)
        {
            Name = name;
            SectionId = sectionId;
        }

        /// <summary>
        /// The event's name, e.g. "OpenSection".
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The section the event is about; null for an event about no section.
        /// </summary>
        public string SectionId { get; private set; }

        public static MetricEvent OpenSectionEvent(string sectionId)
        {
            return new MetricEvent("OpenSection", sectionId);
        }

        public static MetricEvent HideSectionEvent(string sectionId)
        {
            return new MetricEvent("HideSection", sectionId);
        }

        public static MetricEvent PinSectionEvent(string sectionId)
        {
            return new MetricEvent("PinSection", sectionId);
        }

        public static MetricEvent OptOutOfDataEvent()
        {
            return new MetricEvent("OptOutOfData", null);
        }
    }
}
