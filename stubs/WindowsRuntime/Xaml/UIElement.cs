// Stand-in for the Windows Runtime: Windows.UI.Xaml elements (the element tree, focus events and the Measure/Arrange protocol; no rendering).
using System;
using System.Collections.Generic;
using Windows.Foundation;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public class UIElement : DependencyObject
    {
        public static DependencyProperty VisibilityProperty { get; } =
            DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), new PropertyMetadata(Visibility.Visible));

        public event RoutedEventHandler GotFocus;

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public Size DesiredSize { get; private set; }

        /// <summary>The parent in the element tree.</summary>
        internal UIElement TreeParent { get; private set; }

        /// <summary>The offset given by the last Arrange, relative to the parent.</summary>
        internal Point ArrangedOffset { get; set; }

        /// <summary>The children in the element tree.</summary>
        internal virtual IEnumerable<UIElement> ChildElements
        {
            get { return new UIElement[0]; }
        }

        /// <summary>
        /// Each call here measures again; Windows skips measuring when the element is not
        /// invalidated and the available size is the same as last time.
        /// </summary>
        public void Measure(Size availableSize)
        {
            DesiredSize = Visibility == Visibility.Collapsed ? new Size(0, 0) : MeasureCore(availableSize);
        }

        public void Arrange(Rect finalRect)
        {
            ArrangeCore(finalRect);
        }

        internal virtual Size MeasureCore(Size availableSize)
        {
            return new Size(0, 0);
        }

        internal virtual void ArrangeCore(Rect finalRect)
        {
            ArrangedOffset = new Point(finalRect.X, finalRect.Y);
        }

        /// <summary>Offsets by the difference of the two elements' arranged offsets, summed up the tree.</summary>
        public GeneralTransform TransformToVisual(UIElement visual)
        {
            Point from = OffsetFromRoot(this);
            Point to = visual == null ? new Point(0, 0) : OffsetFromRoot(visual);
            return new GeneralTransform(from.X - to.X, from.Y - to.Y);
        }

        private static Point OffsetFromRoot(UIElement element)
        {
            Point offset = new Point(0, 0);
            for (; element != null; element = element.TreeParent)
            {
                offset.X += element.ArrangedOffset.X;
                offset.Y += element.ArrangedOffset.Y;
            }

            return offset;
        }

        /// <summary>Makes this element the parent of child; an element has one parent only.</summary>
        internal void AddChild(UIElement child)
        {
            if (child == null)
            {
                return;
            }

            if (child.TreeParent != null)
            {
                throw new InvalidOperationException("Element is already the child of another element.");
            }

            child.TreeParent = this;
            child.OnTreeParentChanged();
        }

        internal void RemoveChild(UIElement child)
        {
            if (child != null && child.TreeParent == this)
            {
                child.TreeParent = null;
                child.OnTreeParentChanged();
            }
        }

        /// <summary>Makes value the single child in place of current (Border.Child, Popup.Child).</summary>
        internal UIElement ReplaceChild(UIElement current, UIElement value)
        {
            if (value != current)
            {
                AddChild(value);
                RemoveChild(current);
            }

            return value;
        }

        internal virtual void OnTreeParentChanged()
        {
        }

        /// <summary>Raises GotFocus on this element and then on each of its parents.</summary>
        internal void RaiseFocusEvent()
        {
            RoutedEventArgs e = new RoutedEventArgs { OriginalSource = this };
            for (UIElement element = this; element != null; element = element.TreeParent)
            {
                RoutedEventHandler handler = element.GotFocus;
                if (handler != null)
                {
                    handler(element, e);
                }
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        public static DependencyProperty DataContextProperty { get; } =
            DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), null);

        private Dictionary<DependencyProperty, BindingConnection> bindings;

        public FrameworkElement()
        {
            Width = double.NaN;
            Height = double.NaN;
            MaxWidth = double.PositiveInfinity;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            Resources = new ResourceDictionary();
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public double MinWidth { get; set; }
        public double MinHeight { get; set; }
        public double MaxWidth { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Style is only stored here; Windows applies the style's setters to the element.
        /// </summary>
        public Style Style { get; set; }
        public ResourceDictionary Resources { get; set; }
        public double ActualWidth { get; private set; }
        public double ActualHeight { get; private set; }

        public DependencyObject Parent
        {
            get { return TreeParent; }
        }

        /// <summary>The element's own data context, else the nearest parent's.</summary>
        public object DataContext
        {
            get
            {
                for (FrameworkElement element = this; element != null; element = element.Parent as FrameworkElement)
                {
                    if (element.HasLocalValue(DataContextProperty))
                    {
                        return element.GetValue(DataContextProperty);
                    }
                }

                return null;
            }
            set { SetValue(DataContextProperty, value); }
        }

        /// <summary>The names the XAML loader registered for this component.</summary>
        internal Dictionary<string, object> NameScope { get; set; }

        /// <summary>Searches the names the XAML loader registered here, then the subtree by Name.</summary>
        public object FindName(string name)
        {
            object found;
            if (NameScope != null && NameScope.TryGetValue(name, out found))
            {
                return found;
            }

            if (Name == name)
            {
                return this;
            }

            foreach (UIElement child in ChildElements)
            {
                FrameworkElement element = child as FrameworkElement;
                found = element == null ? null : element.FindName(name);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        public void SetBinding(DependencyProperty dp, BindingBase binding)
        {
            if (bindings == null)
            {
                bindings = new Dictionary<DependencyProperty, BindingConnection>();
            }

            BindingConnection old;
            if (bindings.TryGetValue(dp, out old))
            {
                old.Disconnect();
            }

            BindingConnection connection = new BindingConnection(this, dp, binding as Binding);
            bindings[dp] = connection;
            connection.Connect();
        }

        /// <summary>Default: measures every child and wants the largest of them.</summary>
        protected virtual Size MeasureOverride(Size availableSize)
        {
            Size size = new Size(0, 0);
            foreach (UIElement child in ChildElements)
            {
                child.Measure(availableSize);
                size.Width = Math.Max(size.Width, child.DesiredSize.Width);
                size.Height = Math.Max(size.Height, child.DesiredSize.Height);
            }

            return size;
        }

        /// <summary>Default: gives every child the whole final size.</summary>
        protected virtual Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in ChildElements)
            {
                child.Arrange(new Rect(0, 0, finalSize.Width, finalSize.Height));
            }

            return finalSize;
        }

        internal override Size MeasureCore(Size availableSize)
        {
            Thickness m = Margin;
            Size inner = new Size(Math.Max(0, availableSize.Width - m.Left - m.Right), Math.Max(0, availableSize.Height - m.Top - m.Bottom));
            Size desired = Limit(MeasureOverride(Limit(inner)));
            return new Size(
                Math.Max(0, Math.Min(availableSize.Width, desired.Width + m.Left + m.Right)),
                Math.Max(0, Math.Min(availableSize.Height, desired.Height + m.Top + m.Bottom)));
        }

        /// <summary>
        /// HorizontalAlignment and VerticalAlignment are ignored here, so the element always fills
        /// its slot minus the margin; Windows gives a non-stretched element its desired size and
        /// positions it in the slot by its alignment.
        /// </summary>
        internal override void ArrangeCore(Rect finalRect)
        {
            Thickness m = Margin;
            ArrangedOffset = new Point(finalRect.X + m.Left, finalRect.Y + m.Top);
            Size size = new Size(0, 0);
            if (Visibility == Visibility.Visible)
            {
                size = ArrangeOverride(Limit(new Size(Math.Max(0, finalRect.Width - m.Left - m.Right), Math.Max(0, finalRect.Height - m.Top - m.Bottom))));
            }

            ActualWidth = size.Width;
            ActualHeight = size.Height;
        }

        /// <summary>The size with the explicit Width and Height and the Min/Max limits applied.</summary>
        private Size Limit(Size size)
        {
            double width = double.IsNaN(Width) ? size.Width : Width;
            double height = double.IsNaN(Height) ? size.Height : Height;
            // Height has only a lower limit here, because this FrameworkElement has no MaxHeight;
            // Windows also clamps the height to MaxHeight.
            return new Size(Math.Max(MinWidth, Math.Min(MaxWidth, width)), Math.Max(MinHeight, height));
        }

        internal override void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            BindingConnection connection;
            if (dp == DataContextProperty)
            {
                RenewBindings();
            }
            else if (bindings != null && bindings.TryGetValue(dp, out connection))
            {
                connection.TargetChanged(newValue);
            }
        }

        internal override void OnTreeParentChanged()
        {
            RenewBindings();
        }

        /// <summary>Sets the bindings of this element and its subtree again (the data context changed).</summary>
        private void RenewBindings()
        {
            if (bindings != null)
            {
                foreach (BindingConnection connection in new List<BindingConnection>(bindings.Values))
                {
                    connection.Connect();
                }
            }

            foreach (UIElement child in new List<UIElement>(ChildElements))
            {
                FrameworkElement element = child as FrameworkElement;
                if (element != null)
                {
                    element.RenewBindings();
                }
            }
        }
    }
}
