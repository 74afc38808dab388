// Stand-in for DevExpress.Xpf.LayoutControl and DevExpress.Xpf.Grid: a property editor panel and a card list.
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DevExpress.Xpf.LayoutControl
{
    /// <summary>Shows a label and an editor, bound two-way, for every public property of CurrentItem.</summary>
    public class DataLayoutControl : StackPanel
    {
        private object currentItem;

        public object CurrentItem
        {
            get => currentItem;
            set
            {
                currentItem = value;
                Children.Clear();
                if (value == null) return;
                // Every public instance property gets a row in this stub, whatever its attributes;
                // the DevExpress DataLayoutControl reads data annotation attributes such as
                // Display and Editable when it generates items.
                foreach (var property in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    var row = new DockPanel { Margin = new Thickness(0, 2, 0, 2) };
                    row.Children.Add(new TextBlock { Text = property.Name + ":", Width = 120, VerticalAlignment = VerticalAlignment.Center });
                    row.Children.Add(CreateEditor(property, value));
                    Children.Add(row);
                }
            }
        }

        private static FrameworkElement CreateEditor(PropertyInfo property, object source)
        {
            bool canWrite = property.SetMethod is { IsPublic: true } setter
                && !setter.ReturnParameter.GetRequiredCustomModifiers().Contains(typeof(System.Runtime.CompilerServices.IsExternalInit));
            var binding = new Binding(property.Name) { Source = source, Mode = canWrite ? BindingMode.TwoWay : BindingMode.OneWay };
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (type == typeof(bool))
            {
                var check = new CheckBox { IsEnabled = canWrite };
                check.SetBinding(CheckBox.IsCheckedProperty, binding);
                return check;
            }
            if (type.IsEnum)
            {
                var combo = new ComboBox { ItemsSource = Enum.GetValues(type), IsEnabled = canWrite };
                combo.SetBinding(ComboBox.SelectedItemProperty, binding);
                return combo;
            }
            var text = new TextBox { IsReadOnly = !canWrite };
            text.SetBinding(TextBox.TextProperty, binding);
            return text;
        }
    }
}

namespace DevExpress.Xpf.Grid
{
    /// <summary>A ListBox with extended selection and wrapped items; its View lays out the cards.</summary>
    public class GridControl : ListBox
    {
        private CardView view;

        public GridControl()
        {
            SelectionMode = SelectionMode.Extended;
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
            ScrollViewer.SetHorizontalScrollBarVisibility(this, ScrollBarVisibility.Disabled);
        }

        public CardView View
        {
            get => view;
            set
            {
                view = value;
                view.DataControl = this;
            }
        }

        public ItemCollection VisibleItems => Items;
    }

    public class CardView : DependencyObject
    {
        public GridControl DataControl { get; internal set; }

        public void ScrollIntoView(object item) => DataControl.ScrollIntoView(item);
    }
}
