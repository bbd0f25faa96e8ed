// Stand-in for the phone's runtime (Silverlight): the element tree with parents, DataContext
// inherited down it, resources, styles, names and the events the app handles. No layout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left, Top, Right, Bottom;
    }

    public struct FontWeight
    {
        internal int Weight;
    }

    public static class FontWeights
    {
        public static FontWeight Bold { get { return new FontWeight { Weight = 700 }; } }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class Setter
    {
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public class Style
    {
        public Style() { Setters = new List<Setter>(); }
        public Type TargetType { get; set; }
        public List<Setter> Setters { get; private set; }
    }

    /// <summary>
    /// Keeps its XAML and builds a new copy of it on each LoadContent.
    /// </summary>
    public class DataTemplate
    {
        internal Func<DependencyObject> Factory;

        public DependencyObject LoadContent()
        {
            return Factory();
        }
    }

    public abstract class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }

        public event EventHandler<GestureEventArgs> Tap;
        public event KeyEventHandler KeyDown;

        internal virtual IEnumerable<UIElement> VisualChildren { get { yield break; } }

        /// <summary>Emulator input: a finger tap on this element.</summary>
        public void EmulateTap()
        {
            if (Tap != null) Tap(this, new GestureEventArgs());
        }

        /// <summary>Emulator input: a key press while this element has the focus.</summary>
        public void EmulateKeyDown(KeyEventArgs e)
        {
            if (KeyDown != null) KeyDown(this, e);
        }
    }

    public class FrameworkElement : UIElement
    {
        private object mDataContext;
        private bool mHasDataContext;
        private ResourceDictionary mResources;
        private Style mStyle;
        internal Dictionary<string, object> NameScope;
        private List<BindingExpression> mBindings = new List<BindingExpression>();

        public string Name { get; set; }
        public DependencyObject Parent { get; internal set; }
        public Thickness Margin { get; set; }
        /// <summary>
        /// Width and Height start at 0 here, while on the phone they default to NaN, which means
        /// automatic size.
        /// </summary>
        public double Width { get; set; }
        public double Height { get; set; }
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
        public FontWeight FontWeight { get; set; }

        /// <summary>
        /// Loaded is raised only through RaiseLoaded, which the frame calls for the page it shows,
        /// while on the phone every element gets Loaded when it enters the live tree.
        /// </summary>
        public event RoutedEventHandler Loaded;

        public ResourceDictionary Resources
        {
            get { return mResources ?? (mResources = new ResourceDictionary()); }
            set { mResources = value; }
        }

        public object DataContext
        {
            get
            {
                if (mHasDataContext) return mDataContext;
                FrameworkElement parent = Parent as FrameworkElement;
                return parent == null ? null : parent.DataContext;
            }
            set
            {
                mDataContext = value;
                mHasDataContext = true;
                OnDataContextChanged();
            }
        }

        public Style Style
        {
            get { return mStyle; }
            set
            {
                mStyle = value;
                // Each setter is written straight onto the property, so it overwrites a value set
                // earlier on the element, while on the phone a local value takes precedence over
                // the style's.
                foreach (Setter setter in value.Setters)
                {
                    PropertyInfo p = GetType().GetProperty(setter.Property);
                    p.SetValue(this, setter.Value is string ? XamlReader.ConvertText((string)setter.Value, p.PropertyType) : setter.Value);
                }
            }
        }

        public object FindName(string name)
        {
            for (DependencyObject e = this; e != null; e = (e as FrameworkElement).Parent)
            {
                FrameworkElement fe = e as FrameworkElement;
                object found;
                if (fe.NameScope != null && fe.NameScope.TryGetValue(name, out found)) return found;
            }
            return null;
        }

        /// <summary>
        /// Nothing happens here, while on the phone UpdateLayout runs a measure and arrange pass at
        /// once.
        /// </summary>
        public void UpdateLayout()
        {
        }

        internal void AddChild(UIElement child)
        {
            FrameworkElement fe = child as FrameworkElement;
            if (fe != null)
            {
                fe.Parent = this;
                fe.OnDataContextChanged();
            }
        }

        internal void RemoveChild(UIElement child)
        {
            FrameworkElement fe = child as FrameworkElement;
            if (fe != null && fe.Parent == this) fe.Parent = null;
        }

        internal void SetBinding(PropertyInfo property, Binding binding)
        {
            BindingExpression be = new BindingExpression(this, property, binding);
            mBindings.Add(be);
            be.Refresh();
        }

        /// <summary>
        /// Refreshes this element's bindings and those below it that inherit its DataContext.
        /// </summary>
        internal void OnDataContextChanged()
        {
            foreach (BindingExpression be in mBindings) be.Refresh();
            foreach (UIElement child in VisualChildren)
            {
                FrameworkElement fe = child as FrameworkElement;
                if (fe != null && !fe.mHasDataContext) fe.OnDataContextChanged();
            }
        }

        internal void RaiseLoaded()
        {
            if (Loaded != null) Loaded(this, new RoutedEventArgs());
        }
    }

    /// <summary>
    /// Whether a handler of UnhandledException took the exception.
    /// </summary>
    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        /// <summary>
        /// Only Handled is kept here, while on the phone the arguments also give the exception as
        /// ExceptionObject.
        /// </summary>
        public bool Handled { get; set; }
    }
}
