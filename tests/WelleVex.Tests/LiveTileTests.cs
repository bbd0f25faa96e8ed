/*
 * Checks the live tile page in the dark and light themes. It shows only the current month with
 * today marked, and its background is black in the dark theme and gray 211 in the light one.
 * Tapping "update tile" then writes a JPEG into isolated storage and points the app's tile at it.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Media;
using Xunit;

namespace WelleVex.Tests
{
    public class LiveTileTests
    {
        [Theory]
        [InlineData(false, 0, 0, 0)]
        [InlineData(true, 211, 211, 211)]
        public void TileShowsThisMonthAndUpdatesTheAppsTileWithItsPicture(bool light, byte r, byte g, byte b)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Removes any picture from an earlier run, so the file opened below can only have
                // been written by this test's update.
                if (store.FileExists("Shared/ShellContent/LiveTile.jpg")) store.DeleteFile("Shared/ShellContent/LiveTile.jpg");
            }
            using (Run run = new Run(light: light))
            {
                run.Do("tap tile");
                Assert.Equal(new[] { Run.Title(0) }, run.Titles());
                Assert.Contains(Run.Today, run.Screen);
                // The tile view's background brush is read straight from the page's named element,
                // because the screen text carries no colors.
                Color background = ((SolidColorBrush)((MonthViewForTile)((FrameworkElement)run.Phone.Frame.Content).FindName("TileView")).Background).Color;
                Assert.Equal(new[] { r, g, b }, new[] { background.R, background.G, background.B });

                // The tile's background image points at the isostore path of the same file that is
                // opened next.
                Assert.Contains("Tile updated: BackgroundImage isostore:/Shared/ShellContent/LiveTile.jpg", run.Do("tap update tile"));
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                using (Stream jpeg = store.OpenFile("Shared/ShellContent/LiveTile.jpg", FileMode.Open))
                {
                    // A JPEG file always starts with the bytes FF D8, so reading two bytes shows a
                    // real image was saved.
                    Assert.Equal(new[] { 0xFF, 0xD8 }, new[] { jpeg.ReadByte(), jpeg.ReadByte() });
                }
            }
        }
    }
}
