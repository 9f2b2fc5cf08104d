/*
 * Builds a snapshot of software versions and, when the panel service reports products, a tree of
 * product, panel and lot entries with assay counts for each lot. Create is the entry point. If the
 * service reports no products, it returns the versions and an error message instead of panel data.
 * Otherwise it walks each product, asks the service for that product's lots grouped by panel, and
 * turns every lot into its identifier plus included, excluded and not-in-product counts.
 * SoftwareVersions fills every value from defaults, so new SoftwareVersions() needs no arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli {
    public class CliInformation {
        public required SoftwareVersions Versions { get; init; }
        public PanelData PanelData { get; init; }
        public string PanelDataError { get; init; }

        /// <summary>
        /// The result always has Versions set. PanelData and PanelDataError are never both set: the
        /// empty case sets only the error, and the later path sets only PanelData.
        /// </summary>
        public static CliInformation Create(PanelService panelService) {
            var availableProducts = panelService.AvailableProducts();
            // An empty product list ends here, before any lots are requested from the service.
            if (!availableProducts.Any()) {
                return new CliInformation {
                    Versions = new SoftwareVersions(),
                    PanelDataError = "Failed to read panel data or it was not provided, please refer to the NPX™ Map CLI Readme on how to configure a panel data archive file."
                };
            }

            PanelData panelData = null;
            var products = panelService.AvailableProducts().ToList();
            if (products.Count > 0) {
                panelData = new PanelData {
                    Version = panelService.Version,
                    MinimumSoftwareVersion = panelService.MinimumSoftwareVersion,
                    Products = products.Select(product => {
                        // Each key/value pair maps a panel to its lots, and becomes one PanelInfo
                        // in the order the service enumerates them.
                        var panelsToLots = panelService.AvailableLots(product);
                        return new ProductInfo {
                            Product = product,
                            Panels = panelsToLots.Select(panelsToLots => {
                                return new PanelInfo {
                                    Panel = panelsToLots.Key,
                                    Lots = panelsToLots.Value.Select(lot => {
                                        // The three counts come straight from the lot's own
                                        // methods. For example, a lot reporting 90 included, 2
                                        // excluded and 8 not in product is stored with exactly
                                        // those numbers.
                                        return new LotInfo {
                                            DarId = lot.DarId,
                                            NumberOfAssays = new NumberOfAssays {
                                                Included = lot.GetNumberOfIncluded(),
                                                Excluded = lot.GetNumberOfExcluded(),
                                                NotInProduct = lot.GetNumberOfNotInProduct()
                                            }
                                        };
                                    }).ToList()
                                };
                            }).ToList()
                        };
                    }).ToList()
                };
            }

            return new CliInformation {
                Versions = new SoftwareVersions(),
                PanelData = panelData
            };
        }
    }

    public class SoftwareVersions {
        /// <summary>
        /// These initializers run for each new instance, so the values are read from
        /// SoftwareInformation.Current and LorlemexVersion when the object is created, unless init
        /// overrides them.
        /// </summary>
        public Version SoftwareVersion { get; init; } = SoftwareInformation.Current.Version;
        public int NormalizationAndQcSpecification { get; init; } = LorlemexVersion.NormalizationAndQcSpecification;
        public int OutputFileFormat { get; init; } = LorlemexVersion.OutputFileFormatSpecification;
        public string ResearchUseLabel { get; init; } = SoftwareInformation.Current.Description;
    }

    public class PanelData {
        public required Version Version { get; init; }
        public required Version MinimumSoftwareVersion { get; init; }
        public required List<ProductInfo> Products { get; init; }
    }

    public class ProductInfo {
        public required ProductType Product { get; init; }
        public required List<PanelInfo> Panels { get; init; }
    }

    public class PanelInfo {
        public required Panel Panel { get; set; }
        public required List<LotInfo> Lots { get; set; }
    }

    public class LotInfo {
        public required DarId DarId { get; set; }
        public required NumberOfAssays NumberOfAssays { get; init; }
    }

    public class NumberOfAssays {
        public required int Included { get; init; }
        public required int Excluded { get; init; }
        public required int NotInProduct { get; init; }
    }
}
