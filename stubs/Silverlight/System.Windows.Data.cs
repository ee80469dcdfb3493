// Compile-only stand-in for the Silverlight 5 data types (System.Windows.Data, and
// System.ComponentModel's SortDescription) that src/ uses, for the build here.
namespace System.Windows.Data
{
    using System.Collections;
    using System.ComponentModel;
    using System.Globalization;

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class PagedCollectionView : IEnumerable
    {
        private IEnumerable source;

        private SortDescriptionCollection sortDescriptions = new SortDescriptionCollection();

        public PagedCollectionView(IEnumerable source)
        {
            this.source = source;
        }

        public SortDescriptionCollection SortDescriptions
        {
            get { return this.sortDescriptions; }
        }

        /// <summary>
        /// Enumerates the source in its own order; SortDescriptions added here have no effect,
        /// unlike Silverlight, where they sort the view.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.source.GetEnumerator();
        }
    }
}

namespace System.ComponentModel
{
    using System.Collections.ObjectModel;

    public struct SortDescription
    {
        public SortDescription(string propertyName, ListSortDirection direction)
            : this()
        {
        }
    }

    public class SortDescriptionCollection : Collection<SortDescription>
    {
    }
}
