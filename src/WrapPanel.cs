/*
 * A panel that lays children out in lines and starts a new line when the next child would pass the
 * available extent. Horizontal orientation, the default, fills rows left to right. Vertical
 * orientation fills columns top to bottom. Measure and arrange both call CreateRows or
 * CreateColumns, which measure every child at unlimited size and group them into lines. Arrange
 * then repeats the same wrap test, so its line index steps through that list in step with the
 * grouping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Shapes;

namespace Common
{
    public class WrapPanel : Panel
    {
        #region DependencyProperties

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation",
            typeof(Orientation),
            typeof(WrapPanel),
            new PropertyMetadata(Orientation.Horizontal));

        #region Properties

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        #endregion Properties

        #endregion DependencyProperties

        #region Methods

        /// <summary>
        /// Sums the line sizes along the wrap direction and takes the largest line across it, then
        /// clamps the result to availableSize. For example, rows of 90x20 and 30x15 give a width of
        /// 90 and a height of 35.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size measureSize = new Size(0, 0);

            if (Orientation.Vertical == Orientation)
            {
                var columns = CreateColumns(availableSize);

                foreach (var size in columns)
                {
                    measureSize.Width += size.Width;
                    measureSize.Height = Math.Max(measureSize.Height, size.Height);
                }
            }
            else
            {
                var rows = CreateRows(availableSize);

                foreach (var size in rows)
                {
                    measureSize.Width = Math.Max(measureSize.Width, size.Width);
                    measureSize.Height += size.Height;                    
                }
            }

            // An infinite available extent cannot be used with Math.Min, so in that case the
            // summed size is returned unchanged. Otherwise an oversized line is clipped to the
            // space offered.
            measureSize.Width = double.IsPositiveInfinity(availableSize.Width) ? measureSize.Width : Math.Min(measureSize.Width, availableSize.Width);
            measureSize.Height = double.IsPositiveInfinity(availableSize.Height) ? measureSize.Height : Math.Min(measureSize.Height, availableSize.Height);

            return measureSize;
        }

        /// <summary>
        /// Places the children in order at running offsets. For the horizontal case with a width of
        /// 100 and children 40x20, 50x10 and 30x15, the results are (0,0,40,20), then (40,0,50,20),
        /// then 30 wraps because 90+30 exceeds 100, giving (0,20,30,15). Every child gets its
        /// line's full cross size, for example height 20 in the first row.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double x = 0;
            double y = 0;
            int index = 0;

            if (Orientation.Vertical == Orientation)
            {
                var columns = CreateColumns(finalSize);

                foreach (UIElement child in Children)
                {
                    // The first child of a column never wraps, even when it is taller than
                    // finalSize. This matches the zero-height test in CreateColumns and keeps
                    // index aligned with the column list.
                    if (0 != y)
                    {
                        if ((y + child.DesiredSize.Height) > finalSize.Height)
                        {
                            // The wrap moves x by the width of the column just finished, then
                            // advances index to the next column's entry.
                            x += columns[index++].Width;

                            y = 0;
                        }
                    }

                    child.Arrange(new Rect(
                        x,
                        y,
                        columns[index].Width,
                        child.DesiredSize.Height));

                    y += child.DesiredSize.Height;
                }
            }
            else
            {
                var rows = CreateRows(finalSize);

                foreach (UIElement child in Children)
                {
                    // Same rule as the vertical branch: only a child after the first one in a row
                    // can start a new row. A child wider than the panel therefore sits alone in
                    // its row and overflows it.
                    if (0 != x)
                    {
                        if ((x + child.DesiredSize.Width) > finalSize.Width)
                        {
                            x = 0;

                            y += rows[index++].Height;
                        }
                    }

                    child.Arrange(new Rect(
                        x,
                        y,
                        child.DesiredSize.Width,
                        rows[index].Height));

                    x += child.DesiredSize.Width;
                }
            }

            return finalSize;
        }

        /// <summary>
        /// Measures every child at infinite size, so DesiredSize is each child's natural size. It
        /// then groups children into columns whose summed heights fit availableSize.Height. Each
        /// column's size is its summed height and its widest child.
        /// </summary>
        private List<Size> CreateColumns(Size availableSize)
        {
            var columns = new List<Size>();

            Size measureSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            Size colSize = new Size(0, 0);

            foreach (UIElement child in Children)
            {
                child.Measure(measureSize);

                // An empty column always accepts the child, so a child taller than the available
                // height still gets a column of its own instead of causing an endless wrap.
                if ((0 == colSize.Height) || (colSize.Height + child.DesiredSize.Height <= availableSize.Height))
                {
                    colSize.Height = colSize.Height + child.DesiredSize.Height;
                    colSize.Width = Math.Max(colSize.Width, child.DesiredSize.Width);
                }
                else
                {
                    columns.Add(colSize);

                    // The child that overflowed starts the new column, so its size seeds the
                    // column directly.
                    colSize = new Size(child.DesiredSize.Width, child.DesiredSize.Height);
                }
            }

            // The column being built is added after the loop, so the last group is kept. With no
            // children, this adds a single 0x0 entry, so columns[0] exists during arrange.
            if (Size.Empty != colSize)
            {
                columns.Add(colSize);
            }

            return columns;
        }

        private List<Size> CreateRows(Size availableSize)
        {
            var rows = new List<Size>();

            Size measureSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            Size rowSize = new Size(0, 0);

            foreach (UIElement child in Children)
            {
                child.Measure(measureSize);

                // A row keeps taking children while their summed width stays within
                // availableSize.Width, where equal counts as fitting. For example, with a width of
                // 100, children 40 and 50 share a row at 90, and a following 30 starts a new row.
                if ((0 == rowSize.Width) || (rowSize.Width + child.DesiredSize.Width <= availableSize.Width))
                {
                    rowSize.Width = rowSize.Width + child.DesiredSize.Width;
                    rowSize.Height = Math.Max(rowSize.Height, child.DesiredSize.Height);
                }
                else
                {
                    rows.Add(rowSize);

                    rowSize = new Size(child.DesiredSize.Width, child.DesiredSize.Height);
                }
            }

            // The last row is added here because the loop only adds a row when a later child
            // overflows it.
            if (Size.Empty != rowSize)
            {
                rows.Add(rowSize);
            }

            return rows;
        }

        #endregion Methods
    }
}
