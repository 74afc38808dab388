// Stand-in for DevExpress.Xpf.Bars: menus and toolbar items on WPF's Menu, MenuItem, ToolBar and ToggleButton.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Bars
{
    public class MainMenuControl : Menu { }

    public class ToolBarControl : ToolBar { }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>A menu item whose Content is its header; a click raises ItemClick, then runs the Command.</summary>
    public abstract class BarItem : MenuItem
    {
        public object Content
        {
            get => Header;
            set => Header = value;
        }

        public event ItemClickEventHandler ItemClick;

        protected override void OnClick()
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
            base.OnClick();
        }
    }

    public class BarButtonItem : BarItem { }

    public class BarSubItem : BarItem { }

    public class PopupControlContainerInfo : ContentControl { }

    /// <summary>A check button; while it is checked its popup control is shown under it.</summary>
    public class BarSplitCheckItem : ToggleButton
    {
        private readonly Popup popup = new() { StaysOpen = false, Placement = PlacementMode.Bottom };

        public PopupControlContainerInfo PopupControl
        {
            get => (PopupControlContainerInfo)popup.Child;
            set => popup.Child = value;
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            popup.PlacementTarget = this;
            popup.IsOpen = PopupControl != null;
        }
    }
}
