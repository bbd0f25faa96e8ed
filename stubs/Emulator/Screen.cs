// Stand-in for the phone's renderer: draws the element tree as plain text. A Pivot shows its
// title, its headers with the shown one in brackets and only that item; a Grid is laid out by
// rows and columns, a Border standing in a cell marking that cell as [text].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;

namespace Emulator
{
    public static class Screen
    {
        private const int ListLines = 20;

        public static List<string> Render(DependencyObject element)
        {
            List<string> lines = new List<string>();
            UIElement ui = element as UIElement;
            if (ui == null || ui.Visibility == Visibility.Collapsed) return lines;
            if (ui is Pivot)
            {
                Pivot pivot = (Pivot)ui;
                lines.Add(Convert.ToString(pivot.Title));
                lines.Add(string.Join("  ", pivot.Items.Cast<PivotItem>().Select(
                    i => i == pivot.SelectedItem ? "[" + i.Header + "]" : Convert.ToString(i.Header))));
                lines.AddRange(Render(pivot.SelectedItem as DependencyObject));
            }
            else if (ui is CheckBox)
            {
                CheckBox box = (CheckBox)ui;
                lines.Add((box.IsChecked == true ? "[x] " : "[ ] ") + box.Content);
            }
            else if (ui is ButtonBase)
            {
                ButtonBase button = (ButtonBase)ui;
                SolidColorBrush brush = button.Background as SolidColorBrush;
                string text = Convert.ToString(button.Content);
                if (!button.IsEnabled) lines.Add("(" + text + ")");
                else if (brush != null && brush.Color.A != 0) lines.Add("[*" + text + "*]");
                else lines.Add("[" + text + "]");
            }
            else if (ui is TextBox) lines.Add("|" + ((TextBox)ui).Text + "|");
            else if (ui is TextBlock) lines.Add(((TextBlock)ui).Text ?? "");
            else if (ui is Line) lines.Add(new string('-', Math.Max(1, (int)((((Line)ui).X2 - ((Line)ui).X1) / 10))));
            else if (ui is ListBox)
            {
                ScrollViewer viewer = (ScrollViewer)VisualTreeHelper.GetChild(ui, 0);
                Panel items = (Panel)viewer.Content;
                for (int i = (int)viewer.VerticalOffset; i < items.Children.Count && lines.Count < ListLines; i++)
                {
                    lines.AddRange(Render(items.Children[i]));
                }
                if (lines.Count > ListLines) lines.RemoveRange(ListLines, lines.Count - ListLines);
            }
            else if (ui is StackPanel && ((StackPanel)ui).Orientation == Orientation.Horizontal)
            {
                lines = Beside(((Panel)ui).Children.Select(Render).Where(b => b.Count > 0).ToList());
            }
            else if (ui is Grid) lines = RenderGrid((Grid)ui);
            else if (ui is ContentControl && !(((ContentControl)ui).Content is UIElement))
            {
                object content = ((ContentControl)ui).Content;
                if (content != null) lines.Add(content.ToString());
            }
            else
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(ui); i++)
                {
                    lines.AddRange(Render(VisualTreeHelper.GetChild(ui, i)));
                }
            }
            return lines;
        }

        private static List<string> Beside(List<List<string>> blocks)
        {
            List<string> lines = new List<string>();
            int height = blocks.Count == 0 ? 0 : blocks.Max(b => b.Count);
            for (int row = 0; row < height; row++)
            {
                lines.Add(string.Join("  ", blocks.Select(
                    b => (row < b.Count ? b[row] : "").PadRight(b.Max(l => l.Length)))).TrimEnd());
            }
            return lines;
        }

        private static List<string> RenderGrid(Grid grid)
        {
            int columns = Math.Max(grid.ColumnDefinitions.Count, 1);
            var cells = new Dictionary<Tuple<int, int>, List<string>>();
            var spans = new Dictionary<Tuple<int, int>, int>();
            var marked = new HashSet<Tuple<int, int>>();
            foreach (UIElement child in grid.Children)
            {
                if (child.Visibility == Visibility.Collapsed) continue;
                var cell = Tuple.Create(Grid.GetRow(child), Grid.GetColumn(child));
                if (child is Border && ((Border)child).Child == null)
                {
                    marked.Add(cell);
                    continue;
                }
                if (!cells.ContainsKey(cell)) cells[cell] = new List<string>();
                cells[cell].AddRange(Render(child));
                spans[cell] = Math.Min(Grid.GetColumnSpan(child), columns - cell.Item2);
            }
            foreach (var cell in marked)
            {
                if (cells.ContainsKey(cell)) cells[cell] = cells[cell].Select(l => "[" + l + "]").ToList();
            }
            int[] widths = new int[columns];
            foreach (var cell in cells.Keys.Where(c => spans[c] == 1))
            {
                widths[cell.Item2] = Math.Max(widths[cell.Item2], cells[cell].Max(l => (int?)l.Length) ?? 0);
            }
            List<string> lines = new List<string>();
            foreach (int row in cells.Keys.Select(c => c.Item1).Distinct().OrderBy(r => r))
            {
                int height = cells.Where(c => c.Key.Item1 == row).Max(c => c.Value.Count);
                for (int n = 0; n < height; n++)
                {
                    List<string> parts = new List<string>();
                    for (int col = 0; col < columns; )
                    {
                        List<string> cell;
                        var key = Tuple.Create(row, col);
                        if (cells.TryGetValue(key, out cell))
                        {
                            int span = spans[key];
                            string text = n < cell.Count ? cell[n] : "";
                            int width = widths.Skip(col).Take(span).Sum() + span - 1;
                            parts.Add(span == 1 && cell.Count == 1 ? text.PadLeft(width) : text.PadRight(width));
                            col += span;
                        }
                        else
                        {
                            parts.Add(new string(' ', widths[col]));
                            col++;
                        }
                    }
                    lines.Add(string.Join(" ", parts).TrimEnd());
                }
            }
            return lines;
        }
    }
}
