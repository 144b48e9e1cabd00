// Stand-in for the Windows Runtime: Windows.UI.Xaml.Navigation, Input, Shapes and Markup (event arguments, shapes, the content property attribute).
using System;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml.Navigation
{
    public delegate void LoadCompletedEventHandler(object sender, NavigationEventArgs e);

    public sealed class NavigationEventArgs
    {
        internal NavigationEventArgs(object parameter)
        {
            Parameter = parameter;
        }

        public object Parameter { get; private set; }
    }
}

namespace Windows.UI.Xaml.Input
{
    public sealed class PointerRoutedEventArgs : RoutedEventArgs
    {
    }
}

namespace Windows.UI.Xaml.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
    }

    public sealed class Rectangle : Shape
    {
    }
}

namespace Windows.UI.Xaml.Markup
{
    /// <summary>Names the property that an element's XAML content goes to.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public string Name;
    }
}
