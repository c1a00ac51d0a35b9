/*
 * Adds an attached ShowBorder flag for a Grid. When it is set true, each child of the grid is
 * wrapped, once the grid has loaded, in a one-pixel gray Border that covers the same cells. The
 * change callback attaches or detaches one shared Loaded handler, which removes itself after its
 * first run.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PCB_Client
{
    public class GridHelper
    {
        /// <summary>
        /// 按照设计为 Grid 控件边框添加边框
        /// </summary>
        public static readonly DependencyProperty ShowBorderProperty =
            DependencyProperty.RegisterAttached("ShowBorder", typeof(bool), typeof(GridHelper), new PropertyMetadata(OnShowBorderChanged));



        public static bool GetShowBorder(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowBorderProperty);
        }

        public static void SetShowBorder(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowBorderProperty, value);
        }

        static RoutedEventHandler loadedHandler;

        private static void OnShowBorderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Grid grid = d as Grid;
            // When the flag leaves true, the pending Loaded handler is removed; if it has already
            // run, this does nothing and the borders stay.
            if ((bool)e.OldValue)
            {
                grid.Loaded -= loadedHandler;
            }
            if ((bool)e.NewValue)
            {
                // Wrapping waits until Loaded, when the children from markup exist. The one
                // handler kept in loadedHandler serves every grid, so that it can be removed again.
                grid.Loaded += loadedHandler = loadedHandler ?? new RoutedEventHandler((s, arg) =>
                {
                    // Only once: a grid is loaded again each time it is shown.
                    ((Grid)s).Loaded -= loadedHandler;
                    var children = ((Grid)s).Children;
                    // Count is read once. Each pass removes and reinserts at index i, so the count
                    // and the other children's indices do not change.
                    int count = children.Count;

                    for (int i = 0; i < count; i++)
                    {
                        FrameworkElement child = children[i] as FrameworkElement;

                        Border border = new Border() { BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(1) };

                        // The border takes the child's cell range: a child at row 1, column 2 with
                        // column span 2 gives a border at row 1, column 2 spanning two columns.
                        var row = Grid.GetRow(child);
                        var column = Grid.GetColumn(child);
                        var rowSpan = Grid.GetRowSpan(child);
                        var columnSpan = Grid.GetColumnSpan(child);

                        Grid.SetRow(border, row);
                        Grid.SetColumn(border, column);
                        Grid.SetRowSpan(border, rowSpan);
                        Grid.SetColumnSpan(border, columnSpan);

                        // The child must leave the Grid before it becomes the Border's Child,
                        // because an element can have only one logical parent.
                        children.RemoveAt(i);
                        border.Child = child;
                        children.Insert(i, border);
                    }
                });
            }
        }
    }
}
