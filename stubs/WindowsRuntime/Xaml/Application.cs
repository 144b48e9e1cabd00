// Stand-in for the Windows Runtime: Windows.UI.Xaml application, window, resource dictionaries and styles (host state kept in the process).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml.Markup;

namespace Windows.UI.Xaml
{
    public delegate void WindowSizeChangedEventHandler(object sender, WindowSizeChangedEventArgs e);

    public class Application
    {
        private static Application current;

        /// <summary>The application created last is the current one; a new launch has an open window.</summary>
        public Application()
        {
            Resources = new ResourceDictionary();
            current = this;
            Window.Current.IsClosed = false;
        }

        /// <summary>One per process, created on first use.</summary>
        public static Application Current
        {
            get
            {
                if (current == null)
                {
                    new Application();
                }

                return current;
            }
        }

        public ResourceDictionary Resources { get; set; }

        /// <summary>Builds the component's tree from the XAML file in the program's folder.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }
    }

    public sealed class Window
    {
        private Window()
        {
            Bounds = new Rect(0, 0, 1366, 768);
            CoreWindow = new CoreWindow();
        }

        /// <summary>One per process.</summary>
        public static Window Current { get; } = new Window();

        public UIElement Content { get; set; }

        public Rect Bounds { get; private set; }

        public CoreWindow CoreWindow { get; private set; }

        /// <summary>True once Close() was called (read by the host).</summary>
        public bool IsClosed { get; internal set; }

        public event WindowSizeChangedEventHandler SizeChanged;

        public void Close()
        {
            IsClosed = true;
        }

        /// <summary>The host's part: the user resizes the window.</summary>
        public void SetSize(double width, double height)
        {
            Bounds = new Rect(0, 0, width, height);
            if (SizeChanged != null)
            {
                SizeChanged(this, new WindowSizeChangedEventArgs());
            }
        }
    }

    /// <summary>
    /// Own entries, then the merged dictionaries from the last merged to the first. Setting Source
    /// loads the dictionary from its XAML file.
    /// </summary>
    public class ResourceDictionary : DependencyObject
    {
        private readonly Dictionary<object, object> entries = new Dictionary<object, object>();
        private Uri source;

        public ResourceDictionary()
        {
            MergedDictionaries = new List<ResourceDictionary>();
        }

        public IList<ResourceDictionary> MergedDictionaries { get; private set; }

        public Uri Source
        {
            get { return source; }
            set
            {
                source = value;
                XamlLoader.Load(this, value);
            }
        }

        public object this[object key]
        {
            get
            {
                object value;
                if (!TryGetValue(key, out value))
                {
                    throw new KeyNotFoundException("No resource with the key '" + key + "'.");
                }

                return value;
            }
            set { entries[key] = value; }
        }

        public bool TryGetValue(object key, out object value)
        {
            if (entries.TryGetValue(key, out value))
            {
                return true;
            }

            for (int i = MergedDictionaries.Count - 1; i >= 0; i--)
            {
                if (MergedDictionaries[i].TryGetValue(key, out value))
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>Kept for lookup only: its setters are not applied.</summary>
    [ContentProperty(Name = "Setters")]
    public sealed class Style : DependencyObject
    {
        public Style()
        {
            Setters = new SetterBaseCollection();
        }

        public Type TargetType { get; set; }

        public SetterBaseCollection Setters { get; private set; }
    }

    public class SetterBase : DependencyObject
    {
    }

    public sealed class Setter : SetterBase
    {
        public DependencyProperty Property { get; set; }

        public object Value { get; set; }
    }

    public sealed class SetterBaseCollection : Collection<SetterBase>
    {
    }
}
