// Stand-in for DevExpress.Xpf.Editors: plain editors wrapping WPF's own controls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace DevExpress.Xpf.Editors
{
    public class CheckEdit : CheckBox { }

    public class ComboBoxEditItem : ComboBoxItem { }

    public class ComboBoxEdit : ComboBox
    {
        public bool IsTextEditable
        {
            get => IsEditable;
            set => IsEditable = value;
        }
    }

    public class ListBoxEdit : ListBox
    {
        public string DisplayMember
        {
            get => DisplayMemberPath;
            set => DisplayMemberPath = value;
        }
    }

    public class PasswordBoxEdit : ContentControl
    {
        private readonly PasswordBox box = new();

        public PasswordBoxEdit()
        {
            Content = box;
            Focusable = false;
        }

        public string Password
        {
            get => box.Password;
            set => box.Password = value;
        }

        public new bool Focus() => box.Focus();
    }

    public enum MaskType { None, Numeric, DateTime, RegEx, Simple }

    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public EditValueChangedEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    /// <summary>A TextBox whose EditValue is its text converted to EditValueType when that works.</summary>
    public class TextEdit : TextBox
    {
        private object editValue;

        public Type EditValueType { get; set; }
        /// <summary>
        /// MaskType, Mask and MaskUseAsDisplayFormat are only stored in this stub, so text is
        /// neither restricted nor formatted; in DevExpress a mask limits what can be typed and can
        /// format the shown value.
        /// </summary>
        public MaskType MaskType { get; set; }
        public string Mask { get; set; }
        public bool MaskUseAsDisplayFormat { get; set; }

        public event EditValueChangedEventHandler EditValueChanged;

        public object EditValue
        {
            get => editValue;
            set => Text = Convert.ToString(value);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            object newValue = Text;
            if (EditValueType != null)
            {
                try { newValue = Convert.ChangeType(Text, EditValueType); }
                catch (Exception ex) when (ex is FormatException or OverflowException or InvalidCastException) { }
            }
            var oldValue = editValue;
            editValue = newValue;
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(oldValue, newValue));
        }
    }

    public class HyperlinkEditRequestNavigationEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void HyperlinkEditRequestNavigationEventHandler(object sender, HyperlinkEditRequestNavigationEventArgs e);

    public class HyperlinkEdit : ContentControl
    {
        private readonly Run run = new();

        public HyperlinkEdit()
        {
            var link = new Hyperlink(run);
            link.Click += (_, _) => RequestNavigation?.Invoke(this, new HyperlinkEditRequestNavigationEventArgs());
            Content = new TextBlock(link) { VerticalAlignment = VerticalAlignment.Center };
        }

        public string Text
        {
            get => run.Text;
            set => run.Text = value;
        }

        public event HyperlinkEditRequestNavigationEventHandler RequestNavigation;
    }
}

namespace DevExpress.Xpf.Editors.Flyout
{
    /// <summary>A popup placed at the top left corner of TargetBounds, in screen coordinates.</summary>
    public class FlyoutControl : Popup
    {
        public FlyoutControl() { Placement = PlacementMode.AbsolutePoint; }

        public Rect TargetBounds
        {
            get => new(HorizontalOffset, VerticalOffset, 1, 1);
            set { HorizontalOffset = value.X; VerticalOffset = value.Y; }
        }
    }
}
