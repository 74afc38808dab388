// Stand-in for DevExpress MVVM (DevExpress.Mvvm, .Mvvm.Native, .Mvvm.UI, .Mvvm.UI.Interactivity).
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace DevExpress.Mvvm
{
    /// <summary>Keeps property values by name and raises PropertyChanged when one changes.</summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new();

        public event PropertyChangedEventHandler PropertyChanged;

        protected T GetValue<T>([CallerMemberName] string propertyName = null) =>
            values.TryGetValue(propertyName, out var value) ? (T)value : default;

        protected bool SetValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            if (values.TryGetValue(propertyName, out var old) && Equals(old, value)) return false;
            values[propertyName] = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }

    /// <summary>Runs an action; can-execute changes are announced through WPF's CommandManager.</summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        /// <summary>
        /// useCommandManager is ignored. This stub always ties CanExecuteChanged to
        /// CommandManager.RequerySuggested, whereas DevExpress's DelegateCommand leaves
        /// CommandManager out when the argument is false.
        /// </summary>
        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null, bool? useCommandManager = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => canExecute == null || canExecute(Convert(parameter));

        public void Execute(object parameter)
        {
            var value = Convert(parameter);
            if (CanExecute(value)) execute(value);
        }

        private static T Convert(object parameter) =>
            parameter is null ? default : parameter is T value ? value : (T)System.Convert.ChangeType(parameter, typeof(T));
    }

    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute, Func<bool> canExecute = null, bool? useCommandManager = null)
            : base(_ => execute(), canExecute == null ? null : _ => canExecute(), useCommandManager) { }
    }
}

namespace DevExpress.Mvvm.Native
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source.ToList()) action(item);
        }
    }
}

namespace DevExpress.Mvvm.UI
{
    public static class LayoutTreeHelper
    {
        /// <summary>Every descendant in the visual tree, depth first.</summary>
        public static IEnumerable<DependencyObject> GetVisualChildren(this DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                yield return child;
                foreach (var descendant in child.GetVisualChildren()) yield return descendant;
            }
        }
    }
}

namespace DevExpress.Mvvm.UI.Interactivity
{
    public abstract class Behavior : DependencyObject
    {
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        public new T AssociatedObject => (T)base.AssociatedObject;
    }

    /// <summary>Attaches each behavior to the element whose collection it is added to.</summary>
    public class BehaviorCollection : ObservableCollection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner) { this.owner = owner; }

        /// <summary>
        /// Only insertion is handled. Removing or clearing behaviors here never calls Detach, so
        /// OnDetaching does not run, unlike DevExpress, whose collection detaches removed
        /// behaviors.
        /// </summary>
        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(owner);
        }
    }

    public static class Interaction
    {
        public static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "BehaviorsInternal", typeof(BehaviorCollection), typeof(Interaction));

        public static BehaviorCollection GetBehaviors(DependencyObject element)
        {
            if (element.GetValue(BehaviorsProperty) is not BehaviorCollection behaviors)
            {
                behaviors = new BehaviorCollection(element);
                element.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
