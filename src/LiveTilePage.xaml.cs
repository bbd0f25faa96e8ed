/*
 * Shows the current month in TileView each time the page is opened; the update button renders that
 * view to a 173-pixel square JPEG in isolated storage and makes it the background of the app's
 * primary tile.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WelleVex
{
    /// <summary>
    /// Shows this month in tile size and makes it the picture of the app's tile.
    /// </summary>
    public partial class LiveTilePage : PhoneApplicationPage
    {
        // The phone takes tile pictures from this folder of the app's isolated store.
        private const string TileFolder = "Shared/ShellContent";
        private const string TileFile = TileFolder + "/LiveTile.jpg";
        private const int TileSize = 173;

        public LiveTilePage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // The model is rebuilt from DateTime.Now on every visit, so coming back after the
            // month changes shows the new month.
            TileView.Model = DateAndMonthModel.Create(new ModelCreator(), DateTime.Now).Model;
        }

        private void Button_Click_Update(object sender, RoutedEventArgs e)
        {
            WriteableBitmap bitmap = new WriteableBitmap(TileView, null);
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.CreateDirectory(TileFolder);
                using (IsolatedStorageFileStream stream = store.CreateFile(TileFile))
                {
                    // Orientation is 0 and quality is 100; the view is scaled to the tile's 173 by
                    // 173 pixels.
                    bitmap.SaveJpeg(stream, TileSize, TileSize, 0, 100);
                }
            }
            StandardTileData data = new StandardTileData();
            data.BackgroundImage = new Uri("isostore:/" + TileFile, UriKind.Absolute);
            // ActiveTiles always lists the primary tile first, even when it is not pinned, so this
            // updates the app's own tile.
            ShellTile.ActiveTiles.First().Update(data);
        }
    }
}
