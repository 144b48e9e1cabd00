// Stand-in for the Windows Runtime: Windows.UI.Xaml.Media.Animation storyboards (begun and stopped, nothing moves).
using System.Collections.ObjectModel;
using Windows.UI.Xaml.Markup;

namespace Windows.UI.Xaml.Media.Animation
{
    public enum ClockState
    {
        Active = 0,
        Filling = 1,
        Stopped = 2
    }

    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }

        /// <summary>The object given to Storyboard.SetTarget.</summary>
        internal DependencyObject Target { get; set; }
    }

    public sealed class TimelineCollection : Collection<Timeline>
    {
    }

    public sealed class PopInThemeAnimation : Timeline
    {
        public double FromHorizontalOffset { get; set; }
    }

    /// <summary>Records whether it was begun: Active after Begin(), Stopped before and after Stop().</summary>
    [ContentProperty(Name = "Children")]
    public sealed class Storyboard : Timeline
    {
        private ClockState state = ClockState.Stopped;

        public Storyboard()
        {
            Children = new TimelineCollection();
        }

        public TimelineCollection Children { get; private set; }

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
            timeline.Target = target;
        }

        public void Begin()
        {
            state = ClockState.Active;
        }

        public void Stop()
        {
            state = ClockState.Stopped;
        }

        public ClockState GetCurrentState()
        {
            return state;
        }
    }
}
