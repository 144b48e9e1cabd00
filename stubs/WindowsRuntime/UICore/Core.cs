// Stand-in for the Windows Runtime: Windows.UI.Core (the core window's pointer cursor and window size events).
namespace Windows.UI.Core
{
    public enum CoreCursorType
    {
        Arrow = 0,
        Hand = 3
    }

    public sealed class CoreCursor
    {
        public CoreCursor(CoreCursorType type, uint id)
        {
            Type = type;
        }

        public CoreCursorType Type { get; private set; }
    }

    public sealed class CoreWindow
    {
        internal CoreWindow()
        {
        }

        public CoreCursor PointerCursor { get; set; }
    }

    public sealed class WindowSizeChangedEventArgs
    {
        internal WindowSizeChangedEventArgs()
        {
        }
    }
}
