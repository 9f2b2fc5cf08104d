using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Lorlemex.Verity.Controls.Enumerations;
using Lorlemex.Verity.Controls.Models;

namespace Lorlemex.Verity.Controls.ViewModels;

public partial class PlateViewModel : ObservableRecipient
{
    [ObservableProperty] private ObservableCollection<PlateCellModel> _plateCells = [];

    /// <summary>
    /// Initializes a new instance of the <see cref="PlateViewModel"/> class.
    /// </summary>
    /// <param name="sampleCells">List of PlateCellModels representing the samples to be displayed on the plate</param>
    /// <param name="plateType">The type of plate to display</param>
    /// <exception cref="ArgumentException">An excpetion is thrown when the sampleCells parameter cannot be served due to the aformentioned reasons</exception>
    public PlateViewModel(List<PlateCellModel> sampleCells, PlateType plateType)
    {
        // All checks run before anything is added, so a rejected list leaves PlateCells empty. The
        // 96 limit applies whatever plateType is given.
        if (sampleCells.Count > 96)
        {
            throw new ArgumentException("PlateLayout cannot contain more than 96 samples");
        }
        // Coordinates are grouped as value tuples, so two samples clash only when both row and
        // column match.
        if (sampleCells.GroupBy(x => (x.GridRow, x.GridColumn)).Any(g => g.Count() > 1))
        {
            throw new ArgumentException("Samples cannot be stacked on top of each other. Duplicates of coordinates, gridRow and gridColumn, found", nameof(sampleCells));
        }
        // Only samples are checked here; the headers added below are not.
        if (sampleCells.Any(x => x.GridRow == 0 || x.GridColumn == 0))
        {
            throw new ArgumentException("Samples are not allowed be placed on gridRow 0 or gridColumn 0", nameof(sampleCells));
        }

        // Headers go in first, then samples, which fixes the order of PlateCells.
        foreach (var header in HeaderRowModel.GetRowHeaders(plateType))
        {
            PlateCells.Add(header);
        }
        foreach (var header in HeaderColumnModel.GetColumnHeaders(plateType))
        {
            PlateCells.Add(header);
        }
        foreach (var sample in sampleCells)
        {
            PlateCells.Add(sample);
        }
    }
}
