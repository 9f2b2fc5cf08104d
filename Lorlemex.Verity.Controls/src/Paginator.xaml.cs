/*
 * Paginator is a pager control that splits ItemCount items into pages of ItemsPerPage and tracks
 * the one-based CurrentPage, all three bindable two-way. Every property change passes through
 * OnPropertyChanged, which refreshes the previous/next enabled flags. A change to ItemCount or
 * ItemsPerPage also rebuilds the page-size choices when needed, recomputes PageCount, pulls
 * CurrentPage back into range and rebuilds the Pages list. The next and previous commands only
 * move CurrentPage, and that change then flows back through OnPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using CommunityToolkit.Mvvm.Input;

namespace Lorlemex.Verity.Controls;

public class Paginator : ContentControl
{
    /// <summary>
    /// These sizes are the initial ItemsPerPageOptions, and their first entry, 10, is the default
    /// and fallback page size.
    /// </summary>
    private static readonly List<int> DefaultItemsPerPageOptions = new List<int> { 10, 15, 25, 50, 100 };

    #region Avalonia Properties
    public static readonly AvaloniaProperty<int> ItemCountProperty = AvaloniaProperty.Register<Paginator, int>("ItemCount", 0, false, Avalonia.Data.BindingMode.TwoWay);
    public static readonly AvaloniaProperty<int?> ItemsPerPageProperty = AvaloniaProperty.Register<Paginator, int?>("ItemsPerPage", DefaultItemsPerPageOptions.First(), false, Avalonia.Data.BindingMode.TwoWay);
    public static readonly AvaloniaProperty<bool> ItemsPerPageVisibleProperty = AvaloniaProperty.Register<Paginator, bool>("ItemsPerPageVisible", true);

    /// <summary>
    /// Pages are numbered from 1, so the default of 1 is the first page.
    /// </summary>
    public static readonly AvaloniaProperty<int?> CurrentPageProperty = AvaloniaProperty.Register<Paginator, int?>("CurrentPage", 1, false, Avalonia.Data.BindingMode.TwoWay);
    /// <summary>
    /// PageCount and Pages are derived values and are written only by OnPropertyChanged.
    /// </summary>
    internal static readonly AvaloniaProperty<int> PageCountProperty = AvaloniaProperty.Register<Paginator, int>("PageCount");
    internal static readonly AvaloniaProperty<List<int>?> PagesProperty = AvaloniaProperty.Register<Paginator, List<int>?>("Pages", null, false, Avalonia.Data.BindingMode.TwoWay);
    internal static readonly AvaloniaProperty<List<int>?> ItemsPerPageOptionsProperty = AvaloniaProperty.Register<Paginator, List<int>?>("ItemsPerPageOptions", DefaultItemsPerPageOptions, false, Avalonia.Data.BindingMode.TwoWay);

    public static readonly AvaloniaProperty<System.Windows.Input.ICommand?> NextClickCommandProperty = AvaloniaProperty.Register<Paginator, System.Windows.Input.ICommand?>("NextClickCommand");
    internal static readonly AvaloniaProperty<System.Windows.Input.ICommand?> PrevClickCommandProperty = AvaloniaProperty.Register<Paginator, System.Windows.Input.ICommand?>("PrevClickCommand");

    /// <summary>
    /// Both start disabled and are recomputed on each property change.
    /// </summary>
    internal static readonly AvaloniaProperty<bool> NextButtonEnabledProperty = AvaloniaProperty.Register<Paginator, bool>("NextButtonEnabled", false);
    internal static readonly AvaloniaProperty<bool> PreviousButtonEnabledProperty = AvaloniaProperty.Register<Paginator, bool>("PreviousButtonEnabled", false);

    #endregion Avalonia Properties

    /// <summary>
    /// The commands are assigned once here because their properties only have init accessors.
    /// </summary>
    public Paginator()
    {
        NextClickCommand = new RelayCommand(NextClick);
        PrevClickCommand = new RelayCommand(PrevClick);
    }
    #region Properties/Fields

    public int ItemCount
    {
        get => (int)(GetValue(ItemCountProperty) ?? 1);
        set => SetValue(ItemCountProperty, value);
    }

    public int? ItemsPerPage
    {
        get => (int)(GetValue(ItemsPerPageProperty) ?? DefaultItemsPerPageOptions.First());
        set
        {
            // While the selector is shown, only sizes from the default list or the current options
            // are kept and anything else, including null, becomes 10. Zero always becomes 10.
            if (DefaultItemsPerPageOptions.Contains(value ?? 1) || ItemsPerPageOptions.Contains(value ?? 1) || !ItemsPerPageVisible)
            {
                SetValue(ItemsPerPageProperty, value == 0 ? 10 : value);
            }
            else
            {
                SetValue(ItemsPerPageProperty, 10);
            }
        }
    }

    public bool ItemsPerPageVisible
    {
        get => (bool)(GetValue(ItemsPerPageVisibleProperty) ?? false);
        set => SetValue(ItemsPerPageVisibleProperty, value);
    }

    public int? CurrentPage
    {
        get => (int)(GetValue(CurrentPageProperty) ?? 1);
        set
        {
            // Equal values are skipped, so no change notification is raised, and a requested page
            // 0 is stored as page 1.
            if (value != CurrentPage)
            {
                SetValue(CurrentPageProperty, value == 0 ? 1 : value);
            }
        }
    }

    internal int PageCount
    {
        get => (int)(GetValue(PageCountProperty) ?? 1);
        set => SetValue(PageCountProperty, value);
    }

    internal List<int> Pages
    {
        // When nothing is stored, a new single-page list is returned instead of null.
        get => (List<int>)(GetValue(PagesProperty) ?? new List<int>() { 1 });
        set
        {
            SetValue(PagesProperty, value);

            if (CurrentPage == null)
            {
                CurrentPage = Pages.First();
            }
        }
    }

    internal List<int> ItemsPerPageOptions
    {
        get => (List<int>)(GetValue(ItemsPerPageOptionsProperty) ?? DefaultItemsPerPageOptions);
        set => SetValue(ItemsPerPageOptionsProperty, value);
    }

    internal System.Windows.Input.ICommand? NextClickCommand
    {
        get => (System.Windows.Input.ICommand?)GetValue(NextClickCommandProperty);
        init => SetValue(NextClickCommandProperty, value);
    }

    internal System.Windows.Input.ICommand? PrevClickCommand
    {
        get => (System.Windows.Input.ICommand?)GetValue(PrevClickCommandProperty);
        init => SetValue(PrevClickCommandProperty, value);
    }

    internal bool NextButtonEnabled
    {
        get => (bool)(GetValue(NextButtonEnabledProperty) ?? false);
        set => SetValue(NextButtonEnabledProperty, value);
    }

    internal bool PreviousButtonEnabled
    {
        get => (bool)(GetValue(PreviousButtonEnabledProperty) ?? false);
        set => SetValue(PreviousButtonEnabledProperty, value);
    }

    #endregion Properties/Fields
    #region Override Methods

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // These run on every property change, including the nested ones caused by setting
        // PageCount and CurrentPage below, so they end up reflecting the recalculated values.
        NextButtonEnabled = (CurrentPage != PageCount) && PageCount > 1;
        PreviousButtonEnabled = CurrentPage != 1;

        if (change.Property == ItemCountProperty || change.Property == ItemsPerPageProperty)
        {
            // Have to do this here in case the dev sets ItemCount
            if (change.Property == ItemCountProperty && ItemsPerPageVisible)
            {
                // Page-size choices are rebuilt only when ItemCount changes, and only while the
                // selector is shown. The current size is read first, because new choices that lack
                // it clear the selector's selection, and with it ItemsPerPage.
                var itemsPerPage = ItemsPerPage ?? 1;
                // The thresholds are tried from the top. For example, ItemCount 60 misses 100 and
                // matches the 50 case, which gives [10, 25, 50].
                ItemsPerPageOptions = ItemCount switch
                {
                    >= 100 => [
                        10,
                        25,
                        50,
                        100
                    ],
                    >= 50 => [
                        10,
                        25,
                        50
                    ],
                    >= 30 => [
                        10,
                        15,
                        30
                    ],
                    >= 15 => [
                        10,
                        15
                    ],
                    _ => [10]
                };

                // This picks the option closest to the previous size, and a tie goes to the later
                // option. For example, a previous size of 15 with [10, 25, 50] gives 10, because
                // 10 is off by 5, while 25 is off by 10 and 50 by 35. If the value actually
                // changes, setting it re-enters this method for ItemsPerPageProperty.
                ItemsPerPage = ItemsPerPageOptions.Aggregate((x, y) => Math.Abs(x - itemsPerPage) >= Math.Abs(y - itemsPerPage) ? y : x);
            }

            // The page count rounds up. For example, 47 items at 10 per page gives Ceiling(4.7),
            // which is 5 pages.
            var pageCount = (int)Math.Ceiling(ItemCount / (double)(ItemsPerPage ?? 1));
            // No items still gives one page, so that CurrentPage 1 stays valid.
            PageCount = (pageCount == 0) ? 1 : pageCount;

            if (pageCount == 0)
            {
                // When there are no items, the page size is reset to the default.
                ItemsPerPage = 10;
            }

            // If the item count or page size shrinks, CurrentPage is moved to the last page that
            // still exists. For example, page 6 of what is now 5 pages becomes page 5.
            if (CurrentPage > PageCount)
            {
                CurrentPage = PageCount;
            }

            // A new list is built on every recalculation, for example [1, 2, 3, 4, 5] for 5 pages,
            // and assigned through the Pages setter.
            var pages = new List<int>();
            pages.AddRange(Enumerable.Range(1, PageCount));
            Pages = pages;
        }
    }

    #endregion Override Methods

    #region Private Methods

    /// <summary>
    /// This advances one page and stops at PageCount, so clicking on the last page leaves it there.
    /// </summary>
    private void NextClick()
    {
        CurrentPage = (CurrentPage < PageCount) ? CurrentPage + 1 : PageCount;
    }

    /// <summary>
    /// This goes back one page and stops at 1.
    /// </summary>
    private void PrevClick()
    {
        CurrentPage = (CurrentPage > 1) ? CurrentPage - 1 : 1;
    }

    #endregion Private Methods
}
