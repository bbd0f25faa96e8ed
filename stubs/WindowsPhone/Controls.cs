// Stand-in for the phone's runtime (Silverlight): the controls the app and its XAML use, as
// plain objects in a tree. No layout, no templates but ListBox's items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }

    public enum GridUnitType { Auto, Pixel, Star }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value;
        public GridUnitType GridUnitType;
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; }
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; }
    }

    /// <summary>
    /// Children of a panel: adding one sets its parent, removing one clears it.
    /// </summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private FrameworkElement mOwner;

        internal UIElementCollection(FrameworkElement owner)
        {
            mOwner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            mOwner.AddChild(item);
        }

        protected override void RemoveItem(int index)
        {
            mOwner.RemoveChild(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement e in this) mOwner.RemoveChild(e);
            base.ClearItems();
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<UIElement> VisualChildren { get { return Children; } }
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached("ColumnSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));

        public Grid()
        {
            RowDefinitions = new List<RowDefinition>();
            ColumnDefinitions = new List<ColumnDefinition>();
        }

        public List<RowDefinition> RowDefinitions { get; private set; }
        public List<ColumnDefinition> ColumnDefinitions { get; private set; }

        public static int GetRow(UIElement element) { return (int)element.GetValue(RowProperty); }
        public static int GetColumn(UIElement element) { return (int)element.GetValue(ColumnProperty); }
        public static int GetColumnSpan(UIElement element) { return (int)element.GetValue(ColumnSpanProperty); }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Border : FrameworkElement
    {
        private UIElement mChild;

        public Thickness BorderThickness { get; set; }
        public Brush BorderBrush { get; set; }

        public UIElement Child
        {
            get { return mChild; }
            set
            {
                if (mChild != null) RemoveChild(mChild);
                mChild = value;
                if (value != null) AddChild(value);
            }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { if (mChild != null) yield return mChild; }
        }
    }

    public class Control : FrameworkElement
    {
        public Control()
        {
            IsEnabled = true;
        }

        /// <summary>
        /// A plain flag, not inherited: disabling a control leaves the controls in its content
        /// enabled, unlike Silverlight, where a disabled control disables the controls inside it.
        /// </summary>
        public bool IsEnabled { get; set; }
        public Thickness Padding { get; set; }
    }

    public class ContentControl : Control
    {
        private object mContent;

        public object Content
        {
            get { return mContent; }
            set
            {
                if (mContent is UIElement) RemoveChild((UIElement)mContent);
                mContent = value;
                if (value is UIElement) AddChild((UIElement)value);
            }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { if (mContent is UIElement) yield return (UIElement)mContent; }
        }
    }

    public class Button : ButtonBase
    {
    }

    public class CheckBox : ToggleButton
    {
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        private string mText = "";

        public InputScope InputScope { get; set; }

        public event TextChangedEventHandler TextChanged;

        public string Text
        {
            get { return mText; }
            set
            {
                string old = mText;
                mText = value ?? "";
                if (old != mText && TextChanged != null) TextChanged(this, new TextChangedEventArgs());
            }
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    /// <summary>
    /// Scrolls by items: an offset of 5 shows the sixth item on top.
    /// </summary>
    public class ScrollViewer : ContentControl
    {
        public double VerticalOffset { get; private set; }

        public void ScrollToVerticalOffset(double offset)
        {
            Panel items = Content as Panel;
            int max = items == null ? 0 : Math.Max(items.Children.Count - 1, 0);
            VerticalOffset = Math.Max(0, Math.Min(offset, max));
        }
    }

    public class ListBoxItem : ContentControl
    {
        internal object Item;
    }

    /// <summary>
    /// Makes one ListBoxItem per item of ItemsSource, from ItemTemplate with the item as its
    /// DataContext, or showing the item's text. Its only visual child is the ScrollViewer.
    /// </summary>
    public class ListBox : Control
    {
        private IEnumerable mItemsSource;
        private DataTemplate mItemTemplate;
        private object mSelectedItem;
        private ScrollViewer mScrollViewer = new ScrollViewer();
        private StackPanel mItemsPanel = new StackPanel();

        public ListBox()
        {
            mScrollViewer.Content = mItemsPanel;
            AddChild(mScrollViewer);
        }

        public event SelectionChangedEventHandler SelectionChanged;

        public IEnumerable ItemsSource
        {
            get { return mItemsSource; }
            set
            {
                // Only a different collection rebuilds the items; adds and removes inside the same
                // collection are not followed, unlike Silverlight's ListBox, which watches sources
                // that implement INotifyCollectionChanged.
                if (mItemsSource == value) return;
                mItemsSource = value;
                MakeItems();
            }
        }

        public DataTemplate ItemTemplate
        {
            get { return mItemTemplate; }
            set { mItemTemplate = value; MakeItems(); }
        }

        public object SelectedItem
        {
            get { return mSelectedItem; }
            set
            {
                object old = mSelectedItem;
                if (Equals(old, value)) return;
                mSelectedItem = value;
                // The args carry no AddedItems or RemovedItems, unlike Silverlight's
                // SelectionChangedEventArgs, so handlers must read SelectedItem.
                if (SelectionChanged != null) SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }

        public void ScrollIntoView(object item)
        {
            int index = mItemsPanel.Children.Cast<ListBoxItem>().ToList().FindIndex(c => Equals(c.Item, item));
            if (index >= 0) mScrollViewer.ScrollToVerticalOffset(index);
        }

        internal override IEnumerable<UIElement> VisualChildren { get { yield return mScrollViewer; } }

        private void MakeItems()
        {
            mItemsPanel.Children.Clear();
            mScrollViewer.ScrollToVerticalOffset(0);
            if (mItemsSource == null) return;
            foreach (object item in mItemsSource)
            {
                ListBoxItem container = new ListBoxItem();
                container.Item = item;
                if (mItemTemplate != null)
                {
                    container.DataContext = item;
                    container.Content = mItemTemplate.LoadContent();
                }
                else
                {
                    container.Content = item;
                }
                mItemsPanel.Children.Add(container);
            }
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>Emulator input: the click that follows a tap.</summary>
        public virtual void EmulateClick()
        {
            // Click is raised even when IsEnabled is false, unlike Silverlight, where a disabled
            // button gets no clicks; the caller has to check.
            if (Click != null) Click(this, new RoutedEventArgs());
        }
    }

    public class RepeatButton : ButtonBase
    {
    }

    public class ToggleButton : ButtonBase
    {
        private bool? mIsChecked = false;

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        public bool? IsChecked
        {
            get { return mIsChecked; }
            set
            {
                if (mIsChecked == value) return;
                mIsChecked = value;
                // A null value raises Unchecked here, whereas Silverlight's ToggleButton raises
                // Indeterminate for null.
                RoutedEventHandler handler = value == true ? Checked : Unchecked;
                if (handler != null) handler(this, new RoutedEventArgs());
            }
        }

        public override void EmulateClick()
        {
            IsChecked = IsChecked != true;
            base.EmulateClick();
        }
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs(int platformKeyCode)
        {
            PlatformKeyCode = platformKeyCode;
        }

        public int PlatformKeyCode { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    /// <summary>
    /// The soft keyboard asked for, by name ("Number"); there is no keyboard here.
    /// </summary>
    public class InputScope
    {
        public InputScope(string name)
        {
        }
    }
}
