// Stand-in for the phone's runtime: pages, the frame that navigates between them by XAML path
// with a back stack, and the pivot.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public class NavigationFailedEventArgs : EventArgs
    {
    }

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public sealed class NavigationService
    {
        private Microsoft.Phone.Controls.PhoneApplicationFrame mFrame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            mFrame = frame;
        }

        public bool CanGoBack { get { return mFrame.CanGoBack; } }

        public bool Navigate(Uri source)
        {
            return mFrame.Navigate(source);
        }

        public void GoBack()
        {
            mFrame.GoBack();
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public enum SupportedPageOrientation { Portrait, Landscape, PortraitOrLandscape }

    public enum PageOrientation { None, Portrait, Landscape }

    public class PhoneApplicationPage : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }
        public SupportedPageOrientation SupportedOrientations { get; set; }
        public PageOrientation Orientation { get; set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }

        internal void NavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }
        internal void NavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }
    }

    /// <summary>
    /// Navigates by XAML path: "/SettingsPage.xaml" makes the x:Class of that embedded XAML.
    /// Pages left forward stay on the back stack and are shown again by GoBack.
    /// </summary>
    public class PhoneApplicationFrame : ContentControl
    {
        private Stack<PhoneApplicationPage> mBackStack = new Stack<PhoneApplicationPage>();
        private NavigationService mService;

        public PhoneApplicationFrame()
        {
            mService = new NavigationService(this);
        }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public bool CanGoBack { get { return mBackStack.Count > 0; } }

        /// <summary>
        /// The page is built, shown and told of its arrival before Navigate returns, while on the
        /// phone navigation runs asynchronously and Navigated and OnNavigatedTo come later.
        /// </summary>
        public bool Navigate(Uri source)
        {
            Assembly app = Application.Current.GetType().Assembly;
            XElement xaml = Application.ReadResource("/" + app.GetName().Name + ";component/" + source.OriginalString.TrimStart('/'));
            XAttribute cls = xaml == null ? null : xaml.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml"));
            Type type = cls == null ? null : app.GetType(cls.Value);
            if (type == null)
            {
                Console.WriteLine("NavigationFailed: no page at " + source);
                if (NavigationFailed != null) NavigationFailed(this, new NavigationFailedEventArgs());
                return false;
            }
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(type);
            PhoneApplicationPage old = Content as PhoneApplicationPage;
            if (old != null)
            {
                old.NavigatedFrom(new NavigationEventArgs());
                mBackStack.Push(old);
            }
            Show(page);
            return true;
        }

        public void GoBack()
        {
            ((PhoneApplicationPage)Content).NavigatedFrom(new NavigationEventArgs());
            Show(mBackStack.Pop());
        }

        private void Show(PhoneApplicationPage page)
        {
            page.NavigationService = mService;
            Content = page;
            // These arguments carry nothing here, while on the phone NavigationEventArgs gives the
            // Uri and the page as Content.
            NavigationEventArgs e = new NavigationEventArgs();
            if (Navigated != null) Navigated(this, e);
            page.NavigatedTo(e);
            page.RaiseLoaded();
            ShowPivots(page);
        }

        private static void ShowPivots(UIElement element)
        {
            Pivot pivot = element as Pivot;
            if (pivot != null)
            {
                pivot.RaiseLoadedPivotItem();
            }
            foreach (UIElement child in element.VisualChildren) ShowPivots(child);
        }

        /// <summary>Emulator: the page leaves the screen when the app is paused or closed.</summary>
        public void EmulateLeave()
        {
            ((PhoneApplicationPage)Content).NavigatedFrom(new NavigationEventArgs());
        }

        /// <summary>Emulator: the page comes back when the app is resumed.</summary>
        public void EmulateReturn()
        {
            ((PhoneApplicationPage)Content).NavigatedTo(new NavigationEventArgs());
        }
    }

    public class PivotItemEventArgs : EventArgs
    {
        internal PivotItemEventArgs(PivotItem item)
        {
            Item = item;
        }

        public PivotItem Item { get; private set; }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    /// <summary>
    /// Shows one item at a time; LoadedPivotItem is raised each time an item is shown.
    /// </summary>
    public class Pivot : Control
    {
        private int mSelectedIndex;

        public Pivot()
        {
            Items = new UIElementCollection(this);
        }

        public object Title { get; set; }
        public UIElementCollection Items { get; private set; }

        public event EventHandler<PivotItemEventArgs> LoadedPivotItem;

        public object SelectedItem
        {
            get { return Items.Count == 0 ? null : Items[mSelectedIndex]; }
            set
            {
                mSelectedIndex = Items.IndexOf((UIElement)value);
                RaiseLoadedPivotItem();
            }
        }

        internal override IEnumerable<UIElement> VisualChildren { get { return Items; } }

        internal void RaiseLoadedPivotItem()
        {
            if (LoadedPivotItem != null && SelectedItem != null)
            {
                LoadedPivotItem(this, new PivotItemEventArgs((PivotItem)SelectedItem));
            }
        }
    }
}
