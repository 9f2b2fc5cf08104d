using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Lorlemex.Verity.Controls.Models
{
    public partial class PaginationModel<T> : ObservableObject
    {
        private int _itemsPerPage = 10;
        /// <summary>
        /// Pages are numbered from 1.
        /// </summary>
        private int _currentPage = 1;
        private ReadOnlyCollection<T> _items = new(new List<T>());

        [ObservableProperty] 
        private ReadOnlyCollection<T> _displayedItems = new(new List<T>());

        public PaginationModel()
        {
        }

        public PaginationModel(List<T> items)
        {
            Items = new ReadOnlyCollection<T>(items);
        }

        public int ItemsPerPage
        {
            get => _itemsPerPage;
            // The displayed page is recomputed on every set, even when the value does not change.
            set
            {
                SetProperty(ref _itemsPerPage, value);
                UpdateDisplayedItems();
            }
        }

        public int CurrentPage
        {
            get => _currentPage;
            set
            {
                SetProperty(ref _currentPage, value);
                UpdateDisplayedItems();
            }
        }


        public ReadOnlyCollection<T> Items
        {
            get => _items;
            private set
            {
                SetProperty(ref _items, value);
                UpdateDisplayedItems();
            }
        }

        /// <summary>
        /// Builds a new collection, so Items gets a new reference and the displayed page is
        /// recomputed.
        /// </summary>
        public void AddItems(IEnumerable<T> items)
        {
            var readOnlyCollection = Items;
            Items = new ReadOnlyCollection<T>(readOnlyCollection.Concat(items).ToList());
        }

        public void SetItems(IEnumerable<T> items)
        {
            Items = new ReadOnlyCollection<T>(items.ToList());
        }

        public void ClearItems()
        {
            Items = new ReadOnlyCollection<T>(new List<T>());
        }

        /// <summary>
        /// Splits Items into chunks of ItemsPerPage and shows chunk CurrentPage - 1. Example: 25
        /// items at 10 per page give pages of 10, 10 and 5, and page 3 shows items 21 to 25.
        /// ItemsPerPage must be positive. When Items is empty the page is empty for any
        /// CurrentPage.
        /// </summary>
        private void UpdateDisplayedItems()
        {
            var displayedItems = Items.Select((x, i) => new
                    { Index = i, Value = x })
                .GroupBy(x => x.Index / ItemsPerPage)
                .Select(x => x.Select(v => v.Value).ToList())
                .ToList();
            DisplayedItems = displayedItems.Count == 0 || CurrentPage > displayedItems.Count
                ? new ReadOnlyCollection<T>(new List<T>())
                : new ReadOnlyCollection<T>(displayedItems[CurrentPage - 1]);
        }
    }
}
