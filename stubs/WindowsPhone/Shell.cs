// Stand-in for the phone's runtime: the application's lifetime events, the system tray, the
// licence (always a trial here) and the store's tasks, which print the page they would open.
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows;

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    /// <summary>
    /// Raises the lifetime events; the settings are saved after Deactivated and Closing.
    /// </summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        /// <summary>Emulator: the app is started from the phone's start screen.</summary>
        public void EmulateLaunching()
        {
            if (Launching != null) Launching(this, new LaunchingEventArgs());
        }

        /// <summary>Emulator: the app comes back to the foreground.</summary>
        public void EmulateActivated()
        {
            if (Activated != null) Activated(this, new ActivatedEventArgs());
        }

        /// <summary>Emulator: the app is sent to the background.</summary>
        public void EmulateDeactivated()
        {
            if (Deactivated != null) Deactivated(this, new DeactivatedEventArgs());
            IsolatedStorageSettings.ApplicationSettings.Save();
        }

        /// <summary>Emulator: the app is closed with Back on its first page.</summary>
        public void EmulateClosing()
        {
            if (Closing != null) Closing(this, new ClosingEventArgs());
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
    }

    public abstract class ShellTileData
    {
    }

    public class StandardTileData : ShellTileData
    {
        public Uri BackgroundImage { get; set; }
    }

    /// <summary>
    /// The app's one tile on the start screen; an update is printed.
    /// </summary>
    public sealed class ShellTile
    {
        private static readonly ShellTile[] sActiveTiles = { new ShellTile() };

        public static IEnumerable<ShellTile> ActiveTiles { get { return sActiveTiles; } }

        public void Update(ShellTileData data)
        {
            Console.WriteLine("Tile updated: BackgroundImage " + ((StandardTileData)data).BackgroundImage);
        }
    }

    public static class SystemTray
    {
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(SystemTray), null);
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>
    /// The emulator's app is never bought: IsTrial answers true unless a test sets TestPaid.
    /// </summary>
    public sealed class LicenseInformation
    {
        internal static bool TestPaid { get; set; }

        public bool IsTrial()
        {
            return !TestPaid;
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public sealed class MarketplaceDetailTask
    {
        public void Show()
        {
            Console.WriteLine("Marketplace: the app's detail page would open (buy).");
        }
    }

    public sealed class MarketplaceReviewTask
    {
        public void Show()
        {
            Console.WriteLine("Marketplace: the app's review page would open.");
        }
    }
}
