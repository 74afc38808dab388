/*
 * A toggle button that opens an attached context menu beneath itself when clicked. Its checked
 * state is bound to whether that menu is open, and the menu's DataContext is kept in step with the
 * button's.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace BribeNor.Helpers
{
    public class DropDownButton : ToggleButton
    {
        public static readonly DependencyProperty MenuProperty =
            DependencyProperty.Register("Menu", typeof(ContextMenu), typeof(DropDownButton), new UIPropertyMetadata(null, OnMenuChanged));

        public DropDownButton()
        {
            // Binding to Menu.IsOpen on this button keeps the button checked while the menu is
            // shown, and unchecks it when the menu closes.
            Binding b = new Binding("Menu.IsOpen");
            b.Source = this;
            SetBinding(IsCheckedProperty, b);

            DataContextChanged += (sender, args) =>
            {
                if (Menu != null)
                {
                    Menu.DataContext = DataContext;
                }
            };
        }

        public ContextMenu Menu
        {
            get { return (ContextMenu)GetValue(MenuProperty); }
            set { SetValue(MenuProperty, value); }
        }

        private static void OnMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Gives a newly set menu the current DataContext; a cleared menu needs nothing.
            DropDownButton b = (DropDownButton)d;
            if (e.NewValue != null)
            {
                ((ContextMenu)e.NewValue).DataContext = b.DataContext;
            }
        }

        /// <summary>
        /// Overrides the toggle without calling base, so a click does not flip IsChecked directly;
        /// the binding updates it when the menu opens. With no menu, a click does nothing.
        /// </summary>
        protected override void OnClick()
        {
            if (Menu != null)
            {
                Menu.PlacementTarget = this;
                Menu.Placement = PlacementMode.Bottom;
                Menu.IsOpen = true;
            }
        }
    }

}
