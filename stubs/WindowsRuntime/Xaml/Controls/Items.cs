// Stand-in for the Windows Runtime: Windows.UI.Xaml.Controls items controls (a container is prepared for each item).
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Windows.UI.Xaml.Controls.Primitives;

namespace Windows.UI.Xaml.Controls
{
    /// <summary>The items of an items control: each added item gets its container.</summary>
    public sealed class ItemCollection : Collection<object>
    {
        private readonly ItemsControl owner;

        internal ItemCollection(ItemsControl owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Items can be edited here even while ItemsSource is set, which the real ItemsControl does
        /// not allow.
        /// </summary>
        protected override void InsertItem(int index, object item)
        {
            base.InsertItem(index, item);
            owner.AddContainer(index, item);
        }

        protected override void SetItem(int index, object item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            owner.RemoveContainer(index);
        }

        protected override void ClearItems()
        {
            while (Count > 0)
            {
                RemoveItem(Count - 1);
            }
        }
    }

    public class ItemsControl : Control
    {
        public static DependencyProperty ItemsSourceProperty { get; } =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(ItemsControl), null);

        private readonly List<UIElement> containers = new List<UIElement>();

        public ItemsControl()
        {
            Items = new ItemCollection(this);
        }

        public ItemCollection Items { get; private set; }

        /// <summary>Fills Items from the source, again whenever an observable source changes.</summary>
        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DependencyObject ContainerFromItem(object item)
        {
            int index = Items.IndexOf(item);
            // Every item has a container here, whereas the real list controls virtualize and can
            // return null for items that are not in view.
            return index < 0 ? null : containers[index];
        }

        protected virtual DependencyObject GetContainerForItemOverride()
        {
            return new ContentControl();
        }

        /// <summary>The container shows the item and has it as its data context.</summary>
        protected virtual void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            if (element is ContentControl)
            {
                ((ContentControl)element).Content = item;
            }

            if (element is FrameworkElement)
            {
                ((FrameworkElement)element).DataContext = item;
            }
        }

        internal override IEnumerable<UIElement> ChildElements
        {
            get { return containers; }
        }

        internal void AddContainer(int index, object item)
        {
            UIElement container = (UIElement)GetContainerForItemOverride();
            containers.Insert(index, container);
            AddChild(container);
            PrepareContainerForItemOverride(container, item);
        }

        internal void RemoveContainer(int index)
        {
            RemoveChild(containers[index]);
            containers.RemoveAt(index);
        }

        internal override void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnValueChanged(dp, oldValue, newValue);
            if (dp == ItemsSourceProperty)
            {
                if (oldValue is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)oldValue).CollectionChanged -= SourceCollectionChanged;
                }

                if (newValue is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)newValue).CollectionChanged += SourceCollectionChanged;
                }

                FillFromSource();
            }
        }

        private void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change rebuilds all the items and containers, so the earlier containers are
            // replaced; the real control applies only the change that was reported.
            FillFromSource();
        }

        private void FillFromSource()
        {
            Items.Clear();
            if (ItemsSource is IEnumerable)
            {
                foreach (object item in (IEnumerable)ItemsSource)
                {
                    Items.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// This class is empty here, while the real ListViewBase and Selector offer selection and item
    /// clicks, with SelectedItem and SelectionChanged, which this stub lacks.
    /// </summary>
    public class ListViewBase : Selector
    {
    }

    public class ListView : ListViewBase
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListViewItem();
        }
    }

    public class GridView : ListViewBase
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewItem();
        }
    }

    public class ListViewItem : ContentControl
    {
    }

    public class GridViewItem : ContentControl
    {
    }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    public class Selector : ItemsControl
    {
    }
}
