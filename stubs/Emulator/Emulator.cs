// Stand-in for the phone: starts the app as the phone does (App, Launching, the manifest's first
// page), then takes one command a line and prints the screen after each. The tests drive it too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Emulator
{
    public class Phone
    {
        private WelleVex.App mApp;

        /// <summary>
        /// A new process: settings are read from the store again and no timer runs.
        /// </summary>
        public Phone(bool lightTheme = false)
        {
            StartOutput = Capture(() =>
            {
                IsolatedStorageSettings.Unload();
                DispatcherTimer.StopAll();
                Application.LightTheme = lightTheme;
                mApp = new WelleVex.App();
                PhoneApplicationService.Current.EmulateLaunching();
                XNamespace ns = "http://schemas.microsoft.com/windowsphone/2009/deployment";
                XElement manifest = XElement.Load(typeof(WelleVex.App).Assembly.GetManifestResourceStream("Properties/WMAppManifest.xml"));
                string page = (string)manifest.Descendants("DefaultTask").First().Attribute("NavigationPage");
                mApp.RootFrame.Navigate(new Uri("/" + page, UriKind.Relative));
            });
        }

        public string StartOutput { get; private set; }
        public bool Closed { get; private set; }
        public PhoneApplicationFrame Frame { get { return mApp.RootFrame; } }

        public string Screen()
        {
            return string.Join(Environment.NewLine, Emulator.Screen.Render(Application.Current.RootVisual)) + Environment.NewLine;
        }

        /// <summary>
        /// Runs the due timers, then the command; answers what was printed and the screen.
        /// </summary>
        public string Command(string line)
        {
            return Capture(() =>
            {
                // Timers run only when a command arrives or during wait, unlike the phone, where a
                // DispatcherTimer ticks on its own as time passes.
                DispatcherTimer.RunDue();
                string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string verb = words.Length == 0 ? "screen" : words[0];
                string rest = words.Length < 2 ? "" : string.Join(" ", words.Skip(1));
                switch (verb)
                {
                    case "tap": Tap(rest); break;
                    case "type":
                        if (words.Length < 2) Console.WriteLine("usage: type NAME TEXT");
                        else Type(words[1], string.Join(" ", words.Skip(2)));
                        break;
                    case "check": Check(rest); break;
                    case "back": Back(); break;
                    case "pause":
                        Frame.EmulateLeave();
                        PhoneApplicationService.Current.EmulateDeactivated();
                        Console.WriteLine("(paused)");
                        break;
                    case "resume":
                        PhoneApplicationService.Current.EmulateActivated();
                        Frame.EmulateReturn();
                        break;
                    case "wait":
                        double seconds;
                        if (double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) Wait(seconds);
                        else Console.WriteLine("usage: wait SECONDS");
                        break;
                    case "screen": break;
                    default: Console.WriteLine("unknown command: " + verb); break;
                }
            }, true);
        }

        /// <summary>
        /// The hardware Back: the page before, or on the first page the app closes.
        /// </summary>
        public void Back()
        {
            if (Frame.CanGoBack)
            {
                Frame.GoBack();
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// The app closes: its page is left, Closing is raised and the settings are saved.
        /// </summary>
        public void Close()
        {
            Frame.EmulateLeave();
            PhoneApplicationService.Current.EmulateClosing();
            DispatcherTimer.StopAll();
            Closed = true;
            Console.WriteLine("(app closed)");
        }

        private string Capture(Action action, bool withScreen = false)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            catch (Exception ex)
            {
                if (!mApp.RaiseUnhandledException(ex))
                {
                    Console.WriteLine("Unhandled exception, the app closes: " + ex);
                    Closed = true;
                }
            }
            finally
            {
                Console.SetOut(console);
            }
            if (withScreen && !Closed) output.Write(Screen());
            return output.ToString();
        }

        private void Tap(string text)
        {
            string[] words = text.Split(' ');
            int n = 1;
            if (words.Length > 1 && int.TryParse(words[words.Length - 1], out n))
            {
                text = string.Join(" ", words.Take(words.Length - 1));
            }
            else
            {
                n = 1;
            }
            DependencyObject found = Shown(Frame.Content as UIElement).Where(e => Matches(e, text)).Skip(n - 1).FirstOrDefault();
            if (found == null)
            {
                Console.WriteLine("nothing shown is " + text);
            }
            else if (found is PivotItem)
            {
                ((Pivot)((PivotItem)found).Parent).SelectedItem = found;
            }
            else if (found is ListBoxItem)
            {
                ListBox list = Owner((ListBoxItem)found);
                list.SelectedItem = Item((ListBoxItem)found);
                list.EmulateTap();
            }
            else if (found is Control && !((Control)found).IsEnabled)
            {
                Console.WriteLine(text + " is disabled");
            }
            else
            {
                ((UIElement)found).EmulateTap();
                if (found is ButtonBase) ((ButtonBase)found).EmulateClick();
            }
        }

        private void Type(string name, string text)
        {
            TextBox box = Named(name) as TextBox;
            if (box == null || !box.IsEnabled)
            {
                Console.WriteLine(name + " is no enabled text box");
                return;
            }
            box.Text = "";
            foreach (char c in text)
            {
                int code = char.IsDigit(c) ? c : char.IsLetter(c) ? char.ToUpperInvariant(c)
                    : c == '.' ? 190 : c == ',' ? 188 : c == '-' ? 189 : c == '/' ? 191 : c == ' ' ? 32 : 0;
                KeyEventArgs e = new KeyEventArgs(code);
                box.EmulateKeyDown(e);
                if (!e.Handled) box.Text += c;
            }
        }

        private void Check(string name)
        {
            CheckBox box = Named(name) as CheckBox;
            if (box == null || !box.IsEnabled)
            {
                Console.WriteLine(name + " is no enabled check box");
                return;
            }
            box.IsChecked = box.IsChecked != true;
        }

        private void Wait(double seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                DateTime? due = DispatcherTimer.NextDue;
                DateTime next = due.HasValue && due.Value < end ? due.Value : end;
                TimeSpan sleep = next - DateTime.Now;
                if (sleep > TimeSpan.Zero) Thread.Sleep(sleep);
                DispatcherTimer.RunDue();
            }
        }

        private DependencyObject Named(string name)
        {
            return Shown(Frame.Content as UIElement).FirstOrDefault(e => e is FrameworkElement && ((FrameworkElement)e).Name == name);
        }

        /// <summary>
        /// What is on the screen, in order: not Collapsed, a pivot's headers but only its shown
        /// item, and every item of a list, even scrolled out of view.
        /// </summary>
        private static IEnumerable<DependencyObject> Shown(UIElement element)
        {
            if (element == null || element.Visibility == Visibility.Collapsed) yield break;
            yield return element;
            Pivot pivot = element as Pivot;
            if (pivot != null)
            {
                foreach (DependencyObject item in pivot.Items) yield return item;
                element = (UIElement)pivot.SelectedItem;
            }
            IEnumerable<DependencyObject> children = Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(element))
                .SelectMany(i => Shown((UIElement)VisualTreeHelper.GetChild(element, i)));
            foreach (DependencyObject child in children) yield return child;
        }

        private static bool Matches(DependencyObject element, string text)
        {
            if (element is FrameworkElement && ((FrameworkElement)element).Name == text) return true;
            if (element is PivotItem) return Convert.ToString(((PivotItem)element).Header) == text;
            if (element is ListBoxItem) return ItemText((ListBoxItem)element) == text;
            return element is ButtonBase && Convert.ToString(((ButtonBase)element).Content) == text;
        }

        /// <summary>
        /// A list item's text: the item itself, or the first text its template shows.
        /// </summary>
        private static string ItemText(ListBoxItem container)
        {
            if (!(container.Content is UIElement)) return Convert.ToString(container.Content);
            TextBlock first = Descendants(container).OfType<TextBlock>().FirstOrDefault();
            return first == null ? null : first.Text;
        }

        private static IEnumerable<DependencyObject> Descendants(DependencyObject element)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                yield return child;
                foreach (DependencyObject d in Descendants(child)) yield return d;
            }
        }

        private static object Item(ListBoxItem container)
        {
            return container.Content is UIElement ? container.DataContext : container.Content;
        }

        private static ListBox Owner(ListBoxItem container)
        {
            DependencyObject e = container;
            while (!(e is ListBox)) e = ((FrameworkElement)e).Parent;
            return (ListBox)e;
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            Phone phone = new Phone(args.Contains("light"));
            Console.Write(phone.StartOutput);
            Console.Write(phone.Screen());
            string line;
            while (!phone.Closed && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine();
                Console.WriteLine("> " + line);
                Console.Write(phone.Command(line));
            }
            if (!phone.Closed)
            {
                Console.WriteLine();
                Console.WriteLine("(end of input)");
                phone.Close();
            }
            return 0;
        }
    }
}
