// Compile-only stand-in for the Silverlight 5 controls (System.Windows, System.Windows.Controls
// and System.Windows.Controls.Data) that src/ and its XAML use, for the build here. Nothing
// draws, runs a screen or loads XAML; bodies are empty or defaults.
namespace System.Windows.Controls
{
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.IO;

    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; }

        protected object DefaultStyleKey { get; set; }

        public bool Focus()
        {
            // Always false here; Silverlight returns true when the control takes focus.
            return false;
        }
    }

    public class UserControl : Control
    {
    }

    public class Grid : FrameworkElement
    {
    }

    public class Button : Control
    {
        public event RoutedEventHandler Click;
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ComboBox : Control
    {
        public bool IsDropDownOpen { get; set; }

        public int SelectedIndex { get; set; }

        public event SelectionChangedEventHandler SelectionChanged;
    }

    public class ProgressBar : Control
    {
    }

    public class ChildWindow : ContentControl
    {
        public bool? DialogResult { get; set; }

        public object Title { get; set; }

        public event EventHandler Closed;

        /// <summary>
        /// Shows nothing and never raises Closed, unlike Silverlight, where the window opens and
        /// setting DialogResult closes it.
        /// </summary>
        public void Show()
        {
        }
    }

    public class ContentControl : Control
    {
    }

    public class OpenFileDialog
    {
        public bool Multiselect { get; set; }

        public string Filter { get; set; }

        public int FilterIndex { get; set; }

        public FileInfo File { get; private set; }

        public bool? ShowDialog()
        {
            // Always false, so File stays null; Silverlight opens a dialog and returns true once
            // the user picks a file.
            return false;
        }
    }

    public class SaveFileDialog
    {
        public string DefaultExt { get; set; }

        public string Filter { get; set; }

        public int FilterIndex { get; set; }

        public bool? ShowDialog()
        {
            return false;
        }

        public Stream OpenFile()
        {
            // Returns null; Silverlight returns a stream for the file the user chose.
            return null;
        }
    }

    public class DataGridColumn
    {
        public object Header { get; set; }
    }

    public enum DataGridEditingUnit
    {
        Cell
    }

    public class DataGridBeginningEditEventArgs : EventArgs
    {
        public DataGridColumn Column { get; private set; }
    }

    public class DataGridCellEditEndedEventArgs : EventArgs
    {
    }

    public class DataGridRowEditEndingEventArgs : EventArgs
    {
    }

    public class DataGrid : Control
    {
        private ObservableCollection<DataGridColumn> columns = new ObservableCollection<DataGridColumn>();

        private IList selectedItems = new ArrayList();

        public ObservableCollection<DataGridColumn> Columns
        {
            get { return this.columns; }
        }

        public IEnumerable ItemsSource { get; set; }

        public int SelectedIndex { get; set; }

        public object SelectedItem { get; set; }

        public IList SelectedItems
        {
            get { return this.selectedItems; }
        }

        public DataGridColumn CurrentColumn { get; set; }

        public bool IsReadOnly { get; set; }

        public event SelectionChangedEventHandler SelectionChanged;

        public event EventHandler<DataGridBeginningEditEventArgs> BeginningEdit;

        public event EventHandler<DataGridCellEditEndedEventArgs> CellEditEnded;

        public event EventHandler<DataGridRowEditEndingEventArgs> RowEditEnding;

        public void ScrollIntoView(object item, DataGridColumn column)
        {
        }

        public bool BeginEdit()
        {
            return false;
        }

        public bool CommitEdit()
        {
            return false;
        }

        public bool CommitEdit(DataGridEditingUnit editingUnit, bool exitEditingMode)
        {
            return false;
        }
    }
}
