/*
 * Carries a section type and the kind of change made to it as an MVVM Light message; the
 * parameterless form gives a null type and Unknown.
 */
using GalaSoft.MvvmLight.Messaging;
using System;

namespace Common.EventCommunication
{
    public class SectionAvailabilityUpdate : MessageBase
    {
        public enum ModificationType
        {
            /// <summary>
            /// Zero, so a default-initialized value reads as Unknown.
            /// </summary>
            Unknown = 0,
            Added,
            Removed,
            Updated
        }

        public Type SectionType { get; private set; }
        public ModificationType TypeOfModification { get; private set; }

        public SectionAvailabilityUpdate(Type sectionType, ModificationType typeOfModification)
        {
            TypeOfModification = typeOfModification;
            SectionType = sectionType;
        }

        public SectionAvailabilityUpdate() : this(null, SectionAvailabilityUpdate.ModificationType.Unknown) { }
    }
}
