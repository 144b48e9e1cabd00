// Stand-in for the Windows Runtime: Windows.UI.Core (the core window's pointer cursor and window size events).
using Windows.Foundation;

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
            Id = id;
        }

        public CoreCursorType Type { get; private set; }

        public uint Id { get; private set; }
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
        internal WindowSizeChangedEventArgs(Size size)
        {
            Size = size;
        }

        public Size Size { get; private set; }
    }
}
