/*
 * Holds the product configuration's version bounds and its lots keyed by DarId, and derives the
 * product type and a panel-to-lots grouping from those lots.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorlemex.NpxMap.Common;

public class ProductConfiguration {
  public required System.Version Version { get; init; }
  public required System.Version MinimumVersion { get; init; }

  /// <summary>
  /// Taken from the first lot only, so an empty Lots throws ExploreException. PanelToLots builds a
  /// new dictionary on every access.
  /// </summary>
  public ProductType ProductType => Lots.Values.FirstOrDefault()?.ProductType
                                    ?? throw new ExploreException(
                                      "Product configuration does not contain any data");

  public required Dictionary<DarId, Lot> Lots { get; init; }

  public Dictionary<Panel, List<Lot>> PanelToLots => Lots.Values
                                                    .GroupBy(lot => lot.Panel)
                                                    .ToDictionary(x => x.Key, 
                                                                  x => x.ToList());
}
