// Stand-in for the phone's runtime (Silverlight): the application object with the phone's theme
// resources, LoadComponent for embedded XAML, and MessageBox printing its text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
            ApplicationLifetimeObjects = new List<object>();
            Resources = ThemeResources(LightTheme);
        }

        public static Application Current { get; private set; }

        /// <summary>
        /// The phone's theme, set by the emulator before the application is made: dark unless
        /// it is started with the argument "light".
        /// </summary>
        public static bool LightTheme { get; set; }

        public ResourceDictionary Resources { get; private set; }
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; private set; }
        public IList ApplicationLifetimeObjects { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Emulator: raises UnhandledException and answers whether a handler took it.
        /// </summary>
        public bool RaiseUnhandledException(Exception ex)
        {
            // The args are made without ex, so handlers here cannot read the exception, unlike
            // Silverlight, whose ExceptionObject carries it; only Handled comes back.
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs();
            if (UnhandledException != null) UnhandledException(this, e);
            return e.Handled;
        }

        /// <summary>
        /// uri is "/Assembly;component/Path.xaml", the XAML embedded under that path.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlReader.Load(component, ReadResource(resourceLocator.OriginalString));
        }

        internal static XElement ReadResource(string uri)
        {
            string[] parts = uri.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            using (Stream stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
            {
                return stream == null ? null : XElement.Load(stream);
            }
        }

        private static ResourceDictionary ThemeResources(bool light)
        {
            Brush foreground = new SolidColorBrush(light ? Colors.Black : Colors.White);
            FontFamily font = new FontFamily("Segoe WP");
            // Only these keys are defined, while the phone supplies many more theme resources, so
            // a XAML reference to any other theme key has nothing behind it in this stub.
            ResourceDictionary r = new ResourceDictionary();
            // The accent is fixed to this one colour, unlike the phone, where it follows the
            // accent the user chose.
            r["PhoneAccentBrush"] = new SolidColorBrush(Color.FromArgb(255, 0x1B, 0xA1, 0xE2));
            r["PhoneForegroundBrush"] = foreground;
            r["PhoneBackgroundBrush"] = new SolidColorBrush(light ? Colors.White : Colors.Black);
            r["PhoneSubtleBrush"] = new SolidColorBrush(light ? Color.FromArgb(0x66, 0, 0, 0) : Color.FromArgb(0x99, 255, 255, 255));
            r["PhoneLightThemeVisibility"] = light ? Visibility.Visible : Visibility.Collapsed;
            r["PhoneFontFamilyNormal"] = font;
            r["PhoneFontSizeNormal"] = 20.0;
            r["PhoneTextNormalStyle"] = TextStyle(20, font, foreground);
            r["PhoneTextTitle1Style"] = TextStyle(72, font, foreground);
            r["PhoneTextLargeStyle"] = TextStyle(32, font, foreground);
            return r;
        }

        private static Style TextStyle(double size, FontFamily font, Brush foreground)
        {
            Style style = new Style();
            style.TargetType = typeof(System.Windows.Controls.TextBlock);
            style.Setters.Add(new Setter { Property = "FontSize", Value = size });
            style.Setters.Add(new Setter { Property = "FontFamily", Value = font });
            style.Setters.Add(new Setter { Property = "Foreground", Value = foreground });
            return style;
        }
    }

    public enum MessageBoxResult { None, OK, Cancel }

    public static class MessageBox
    {
        /// <summary>
        /// Prints the text; the user is taken to answer OK.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            Console.WriteLine("MessageBox: " + messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public SilverlightHost()
        {
            Settings = new Settings();
        }

        public Settings Settings { get; private set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}
