// Stand-in for the Windows Runtime: Windows.UI.Xaml.Media.Animation storyboards (begun, nothing moves).
using System.Collections.ObjectModel;

namespace Windows.UI.Xaml.Media.Animation
{
    public enum ClockState
    {
        Active = 0,
        Stopped = 2
    }

    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
    }

    public sealed class TimelineCollection : Collection<Timeline>
    {
    }

    public sealed class PopInThemeAnimation : Timeline
    {
        public double FromHorizontalOffset { get; set; }
    }

    /// <summary>Records whether it was begun: Stopped before Begin(), Active after.</summary>
    public sealed class Storyboard : Timeline
    {
        private ClockState state = ClockState.Stopped;

        public Storyboard()
        {
            Children = new TimelineCollection();
        }

        public TimelineCollection Children { get; private set; }

        /// <summary>
        /// Both arguments are ignored here; in Windows this sets the object the timeline animates.
        /// </summary>
        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
        }

        public void Begin()
        {
            state = ClockState.Active;
        }

        public ClockState GetCurrentState()
        {
            return state;
        }
    }
}
