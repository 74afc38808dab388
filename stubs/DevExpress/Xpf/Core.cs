// Stand-in for DevExpress.Xpf.Core: plain WPF windows, tab control, splash screens, themes and message boxes.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace DevExpress.Xpf.Core
{
    /// <summary>A Window that shows its toolbar items on the left and header items on the right above its content.</summary>
    public class ThemedWindow : Window
    {
        public ObservableCollection<object> ToolbarItems { get; } = new();
        public ObservableCollection<object> HeaderItems { get; } = new();

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // The toolbar and header items are read only once, at initialization, and placed in a
            // bar above the content, so items added later never appear. DevExpress's ThemedWindow
            // shows these items in its title bar.
            if (ToolbarItems.Count == 0 && HeaderItems.Count == 0) return;
            var bar = new DockPanel();
            foreach (UIElement item in HeaderItems.Reverse())
            {
                DockPanel.SetDock(item, Dock.Right);
                bar.Children.Add(item);
            }
            foreach (UIElement item in ToolbarItems) bar.Children.Add(item);
            var content = (UIElement)Content;
            Content = null;
            var root = new DockPanel();
            DockPanel.SetDock(bar, Dock.Top);
            root.Children.Add(bar);
            root.Children.Add(content);
            Content = root;
        }
    }

    public class DXDialog : Window
    {
        public DXDialog(string title) { Title = title; }
    }

    public class HeaderItemControl : ContentControl { }

    public class DXScrollViewer : ScrollViewer { }

    public enum DropPosition { Before, After }
    public enum HeaderLocation { None, Left, Top, Right, Bottom }
    public enum HideButtonShowMode { NoWhere, InAllTabs, InActiveTab, InAllTabsAndHeaderArea, InActiveTabAndHeaderArea, InHeaderArea }

    public class TabControlStretchView : DependencyObject
    {
        public HideButtonShowMode HideButtonShowMode { get; set; }
        public bool RemoveTabItemsOnHiding { get; set; }
        public HeaderLocation HeaderLocation { get; set; } = HeaderLocation.Top;
    }

    public class DXTabItem : TabItem { }

    public class TabControlTabHidingEventArgs : EventArgs
    {
        public TabControlTabHidingEventArgs(object item) { Item = item; }
        public object Item { get; }
        public bool Cancel { get; set; }
    }

    public class TabControlTabRemovingEventArgs : EventArgs
    {
        public TabControlTabRemovingEventArgs(object item) { Item = item; }
        public object Item { get; }
    }

    public class TabControlSelectionChangedEventArgs : RoutedEventArgs
    {
        public TabControlSelectionChangedEventArgs(RoutedEvent routedEvent, object source, object newSelectedItem) : base(routedEvent, source)
        {
            NewSelectedItem = newSelectedItem;
        }
        public object NewSelectedItem { get; }
    }

    public delegate void TabControlSelectionChangedEventHandler(object sender, TabControlSelectionChangedEventArgs e);

    /// <summary>A TabControl whose items are DXTabItems; hiding a tab can be cancelled and may remove it.</summary>
    public class DXTabControl : TabControl
    {
        public static readonly new RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectionChanged", RoutingStrategy.Direct, typeof(TabControlSelectionChangedEventHandler), typeof(DXTabControl));

        public new event TabControlSelectionChangedEventHandler SelectionChanged
        {
            add => AddHandler(SelectionChangedEvent, value);
            remove => RemoveHandler(SelectionChangedEvent, value);
        }

        public event EventHandler<TabControlTabHidingEventArgs> TabHiding;
        public event EventHandler<TabControlTabRemovingEventArgs> TabRemoving;

        public TabControlStretchView View { get; set; } = new();

        public object SelectedContainer
        {
            get => SelectedItem;
            set => SelectedItem = value;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (e.OriginalSource == this)
                RaiseEvent(new TabControlSelectionChangedEventArgs(SelectionChangedEvent, this, SelectedItem));
        }

        public void ShowTabItem(object item)
        {
            if (item is UIElement element) element.Visibility = Visibility.Visible;
            SelectedItem = item;
        }

        /// <summary>Returns false when a TabHiding handler cancels.</summary>
        public bool HideTabItem(object item, bool raiseEvents = true)
        {
            if (raiseEvents)
            {
                var hiding = new TabControlTabHidingEventArgs(item);
                TabHiding?.Invoke(this, hiding);
                if (hiding.Cancel) return false;
            }
            if (View.RemoveTabItemsOnHiding)
            {
                if (raiseEvents) TabRemoving?.Invoke(this, new TabControlTabRemovingEventArgs(item));
                Items.Remove(item);
                if (SelectedItem == null && Items.Count > 0) SelectedIndex = 0;
            }
            else if (item is UIElement element)
            {
                element.Visibility = Visibility.Collapsed;
            }
            return true;
        }
    }

    /// <summary>Shows a window made by the factory, or a small wait window, and keeps the list of the open ones.</summary>
    public class SplashScreenManager
    {
        private static readonly List<SplashScreenManager> active = new();
        private readonly Func<object> factory;
        private Window window;

        private SplashScreenManager(Func<object> factory) { this.factory = factory; }

        public static IEnumerable<SplashScreenManager> ActiveSplashScreens => active.ToList();

        public static SplashScreenManager Create(Func<object> factory) => new(factory);

        public static SplashScreenManager CreateWaitIndicator(object owner = null) => new(() => new Window
        {
            Content = new TextBlock { Text = "Please wait...", Margin = new Thickness(24) },
            SizeToContent = SizeToContent.WidthAndHeight, WindowStyle = WindowStyle.ToolWindow,
            ShowInTaskbar = false, Topmost = true, WindowStartupLocation = WindowStartupLocation.CenterScreen
        });

        /// <summary>
        /// The window is shown at once on the calling thread, and startupLocation and minDelay are
        /// ignored. DevExpress shows its splash screens on a separate UI thread.
        /// </summary>
        public void Show(WindowStartupLocation? startupLocation = null, int minDelay = 0)
        {
            var app = Application.Current;
            var previousMainWindow = app?.MainWindow;
            window = factory() as Window;
            if (window == null) return;
            if (app != null && app.MainWindow == window) app.MainWindow = previousMainWindow;
            active.Add(this);
            window.Show();
        }

        /// <summary>Shown until the application has started and gone idle.</summary>
        public void ShowOnStartup()
        {
            Show();
            Dispatcher.CurrentDispatcher.BeginInvoke(Close, DispatcherPriority.ApplicationIdle);
        }

        public void Close()
        {
            active.Remove(this);
            window?.Close();
            window = null;
        }

        public static void CloseAll(bool closeImmediately = false)
        {
            foreach (var manager in active.ToList()) manager.Close();
        }
    }

    public static class DXSplashScreen
    {
        public static void Close() => SplashScreenManager.CloseAll();
    }

    public class Theme
    {
        private Theme(string name) { Name = name; }
        public string Name { get; }
        public static Theme Office2019Colorful { get; } = new("Office2019Colorful");
        public static Theme Office2019Black { get; } = new("Office2019Black");
        public static Theme Office2019DarkGray { get; } = new("Office2019DarkGray");
        public static Theme Office2019White { get; } = new("Office2019White");
        public static Theme Office2019HighContrast { get; } = new("Office2019HighContrast");
        public static Theme Win11Light { get; } = new("Win11Light");
    }

    /// <summary>Keeps the theme name and saves it in a file beside the user's local application data.</summary>
    public static class ApplicationThemeHelper
    {
        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            AppDomain.CurrentDomain.FriendlyName + ".theme");

        /// <summary>
        /// Setting this name changes no styles in this stub. In DevExpress, assigning
        /// ApplicationThemeName applies that theme to the application.
        /// </summary>
        public static string ApplicationThemeName { get; set; } = Theme.Office2019Colorful.Name;

        public static void UpdateApplicationThemeName()
        {
            if (File.Exists(FilePath)) ApplicationThemeName = File.ReadAllText(FilePath).Trim();
        }

        public static void SaveApplicationThemeName() => File.WriteAllText(FilePath, ApplicationThemeName);
    }

    public static class ThemedMessageBox
    {
        public static MessageBoxResult Show(Window owner, string title, string text, MessageBoxButton button,
            MessageBoxResult? defaultResult, MessageBoxImage icon) =>
            owner == null
                ? MessageBox.Show(text, title, button, icon, defaultResult ?? MessageBoxResult.None)
                : MessageBox.Show(owner, text, title, button, icon, defaultResult ?? MessageBoxResult.None);
    }
}

namespace DevExpress.Xpf.Core.Native
{
    public static class LayoutHelper
    {
        public static DependencyObject GetTopLevelVisual(DependencyObject element)
        {
            while (VisualTreeHelper.GetParent(element) is { } parent) element = parent;
            return element;
        }
    }

    public static class DXMessageBoxHelper
    {
        public static MessageBoxResult Show(FrameworkElement owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon) =>
            Window.GetWindow(owner) is { } window
                ? MessageBox.Show(window, text, caption, button, icon)
                : MessageBox.Show(text, caption, button, icon);
    }
}
