// Stand-in for the Windows Runtime: Windows.UI.Xaml.Controls panels, grid definitions and the border.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Windows.Foundation;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml.Controls
{
    public enum Orientation
    {
        Vertical = 0,
        Horizontal = 1
    }

    /// <summary>The children of a panel: adding makes the panel their parent, removing clears it.</summary>
    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            owner.AddChild(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            owner.AddChild(item);
            owner.RemoveChild(this[index]);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            owner.RemoveChild(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement item in this)
            {
                owner.RemoveChild(item);
            }

            base.ClearItems();
        }
    }

    [ContentProperty(Name = "Children")]
    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        public Brush Background { get; set; }

        internal override IEnumerable<UIElement> ChildElements
        {
            get { return Children; }
        }
    }

    public sealed class RowDefinition : DependencyObject
    {
        public RowDefinition()
        {
            Height = new GridLength(1, GridUnitType.Star);
        }

        public GridLength Height { get; set; }
    }

    public sealed class ColumnDefinition : DependencyObject
    {
        public ColumnDefinition()
        {
            Width = new GridLength(1, GridUnitType.Star);
        }

        public GridLength Width { get; set; }
    }

    public sealed class RowDefinitionCollection : Collection<RowDefinition>
    {
    }

    public sealed class ColumnDefinitionCollection : Collection<ColumnDefinition>
    {
    }

    /// <summary>Rows and columns are kept; layout gives every child the whole grid.</summary>
    public class Grid : Panel
    {
        /// <summary>
        /// Grid.Row and Grid.Column can be set and read here, but layout never uses them; Windows
        /// places each child in the cell they name.
        /// </summary>
        public static DependencyProperty RowProperty { get; } =
            DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), new PropertyMetadata(0));

        public static DependencyProperty ColumnProperty { get; } =
            DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), new PropertyMetadata(0));

        public Grid()
        {
            RowDefinitions = new RowDefinitionCollection();
            ColumnDefinitions = new ColumnDefinitionCollection();
        }

        public RowDefinitionCollection RowDefinitions { get; private set; }

        public ColumnDefinitionCollection ColumnDefinitions { get; private set; }
    }

    /// <summary>
    /// StackPanel has no layout overrides, so each child is arranged at the panel's origin with the
    /// whole size; Windows stacks the children one after another along Orientation.
    /// </summary>
    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    /// <summary>Places each child at its Canvas.Left and Canvas.Top, at its desired size.</summary>
    public class Canvas : Panel
    {
        public static DependencyProperty LeftProperty { get; } =
            DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));

        public static DependencyProperty TopProperty { get; } =
            DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in Children)
            {
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }

            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in Children)
            {
                double left = Convert.ToDouble(child.GetValue(LeftProperty));
                double top = Convert.ToDouble(child.GetValue(TopProperty));
                child.Arrange(new Rect(left, top, child.DesiredSize.Width, child.DesiredSize.Height));
            }

            return finalSize;
        }
    }

    public class Border : FrameworkElement
    {
        private UIElement child;

        public UIElement Child
        {
            get { return child; }
            set { child = ReplaceChild(child, value); }
        }

        internal override IEnumerable<UIElement> ChildElements
        {
            get { return child != null ? new[] { child } : new UIElement[0]; }
        }
    }
}
