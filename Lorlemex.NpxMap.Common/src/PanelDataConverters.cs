/*
 * Maps the domain ProductConfiguration, Lot and Assay types to and from the protobuf PanelData
 * message. On the way out, enums, versions and ids become strings, and the three assay-name sets
 * become repeated strings. The four assay lists (extension, incubation and amplification controls,
 * then plain assays) are merged into one repeated Assays field, and only control assays carry PC
 * limits. On the way in, the merged list is split again by comparing each AssayType string with an
 * enum member name, and lots are keyed by DarId. The round trip relies on AssayType.ToString()
 * producing the same text as nameof for each member.
 */
using Lorlemex.NpxMap.Common.Proto;

namespace Lorlemex.NpxMap.Common;

public static class PanelDataConverters
{
    public static PanelData Into(this ProductConfiguration configuration)
    {
        // Versions travel as text from Version.ToString and are parsed back with new Version on
        // load.
        var panelData = new PanelData
        {
            Version = configuration.Version.ToString(),
            MinimumVersion = configuration.MinimumVersion.ToString()
        };

        // Only the dictionary values are written; the keys are rebuilt from each lot's DarId when
        // reading.
        foreach (var lot in configuration.Lots.Values)
        {
            var privateLot = new Proto.Lot
            {
                ProductType = lot.ProductType.ToString(),
                Panel = lot.Panel.ToString(),
                DarId = lot.DarId.ToString()
            };

            foreach (var correlationAssay in lot.CorrelationAssays)
            {
                // Value unwraps each name into a plain string; the reader wraps it again with new
                // AssayName.
                privateLot.CorrelationAssays.Add(correlationAssay.Value);
            }

            foreach (var bimodalAssay in lot.BimodalAssays)
            {
                privateLot.BimodalAssays.Add(bimodalAssay.Value);
            }

            foreach (var cvAssay in lot.CVAssays)
            {
                privateLot.CvAssays.Add(cvAssay.Value);
            }

            // The controls are appended before the plain assays, but the reader sorts by each
            // entry's own AssayType string, not by position or source list. An item therefore
            // returns to the list that matches its AssayType.
            foreach (var extensionControl in lot.ExtensionControls)
            {
                privateLot.Assays.Add(extensionControl.IntoControlAssay());
            }

            foreach (var incubationControl in lot.IncubationControls)
            {
                privateLot.Assays.Add(incubationControl.IntoControlAssay());
            }

            foreach (var amplificationControl in lot.AmplificationControls)
            {
                privateLot.Assays.Add(amplificationControl.IntoControlAssay());
            }

            foreach (var assay in lot.Assays)
            {
                privateLot.Assays.Add(assay.IntoAssay());
            }

            panelData.Lots.Add(privateLot);
        }

        return panelData;
    }

    /// <summary>
    /// Plain assays leave PcLimits unset, because only control assays have lower and upper limits.
    /// </summary>
    private static Proto.Assay IntoAssay(this Common.Assay assay)
    {
        return new Proto.Assay
        {
            AssayName = assay.AssayName.Value,
            LorlemexId = assay.LorlemexId.Value,
            UniprotId = assay.UniprotId.Value,
            AssayType = assay.AssayType.ToString(),
            AssayCategory = assay.AssayCategory.ToString(),
            Block = assay.Block.ToString(),
            ForwardBarcode = assay.ForwardBarcode.Value,
            ReverseBarcode = assay.ReverseBarcode.Value,
            PcLotFactor = assay.PlateControlLotFactor.Value
        };
    }

    /// <summary>
    /// Same fields as IntoAssay, plus PcLimits built from the control's LowerLimit and UpperLimit.
    /// </summary>
    private static Proto.Assay IntoControlAssay(this Common.ControlAssay assay)
    {
        return new Proto.Assay
        {
            AssayName = assay.AssayName.Value,
            LorlemexId = assay.LorlemexId.Value,
            UniprotId = assay.UniprotId.Value,
            AssayType = assay.AssayType.ToString(),
            AssayCategory = assay.AssayCategory.ToString(),
            Block = assay.Block.ToString(),
            ForwardBarcode = assay.ForwardBarcode.Value,
            ReverseBarcode = assay.ReverseBarcode.Value,
            PcLimits = new Proto.AssayPcLimits { PcLowerLimit = assay.LowerLimit.Value, PcUpperLimit = assay.UpperLimit.Value },
            PcLotFactor = assay.PlateControlLotFactor.Value
        };
    }

    /// <summary>
    /// The version is parsed once here and shared as Version by every lot, while the
    /// configuration's own Version and MinimumVersion are parsed separately.
    /// </summary>
    public static ProductConfiguration Into(this PanelData panelData)
    {
        var version = new Version(panelData.Version);
        return new ProductConfiguration()
        {
            Version = new Version(panelData.Version),
            MinimumVersion = new Version(panelData.MinimumVersion),
            Lots = panelData.Lots.Select(
                    x => new Lot()
                    {
                        ProductType = Enum.Parse<ProductType>(x.ProductType),
                        Panel = Enum.Parse<Panel>(x.Panel),
                        DarId = new DarId(x.DarId),
                        CorrelationAssays = x.CorrelationAssays.Select(y => new AssayName(y)).ToHashSet(),
                        BimodalAssays = x.BimodalAssays.Select(y => new AssayName(y)).ToHashSet(),
                        CVAssays = x.CvAssays.Select(y => new AssayName(y)).ToHashSet(),
                        ExtensionControls = x.Assays.Where(y => y.AssayType == nameof(AssayType.ExtensionControl))
                            .Select(assay => assay.IntoControlAssay()).ToList(),
                        IncubationControls = x.Assays.Where(y => y.AssayType == nameof(AssayType.IncubationControl))
                            .Select(assay => assay.IntoControlAssay()).ToList(),
                        AmplificationControls =
                            x.Assays.Where(y => y.AssayType == nameof(AssayType.AmplificationControl))
                                .Select(assay => assay.IntoControlAssay()).ToList(),
                        Assays = x.Assays.Where(y => y.AssayType == nameof(AssayType.Assay))
                            .Select(assay => assay.IntoAssay()).ToList(),
                        Version = version
                    })
                .ToDictionary(x => x.DarId, x => x)
        };
    }

    /// <summary>
    /// The string wrappers are built with SkipValidation.Yes, while PlateControlLotFactor is
    /// constructed without that flag.
    /// </summary>
    private static Common.Assay IntoAssay(this Proto.Assay assay)
    {
        return new Common.Assay
        {
            AssayName = new AssayName(assay.AssayName, SkipValidation.Yes),
            LorlemexId = new LorlemexId(assay.LorlemexId, SkipValidation.Yes),
            UniprotId = new UniprotId(assay.UniprotId, SkipValidation.Yes),
            ForwardBarcode = new ForwardBarcode(assay.ForwardBarcode, SkipValidation.Yes),
            ReverseBarcode = new ReverseBarcode(assay.ReverseBarcode, SkipValidation.Yes),
            AssayType = Enum.Parse<AssayType>(assay.AssayType),
            AssayCategory = Enum.Parse<AssayCategory>(assay.AssayCategory),
            Block = Enum.Parse<Block>(assay.Block),
            PlateControlLotFactor = new PlateControlLotFactor(assay.PcLotFactor)
        };
    }

    /// <summary>
    /// This requires PcLimits to be present, which the write-side IntoControlAssay always sets; in
    /// the protobuf C# API an unset message field reads as null.
    /// </summary>
    private static Common.ControlAssay IntoControlAssay(this Proto.Assay assay)
    {
        return new ControlAssay
        {
            AssayName = new AssayName(assay.AssayName, SkipValidation.Yes),
            LorlemexId = new LorlemexId(assay.LorlemexId, SkipValidation.Yes),
            UniprotId = new UniprotId(assay.UniprotId, SkipValidation.Yes),
            ForwardBarcode = new ForwardBarcode(assay.ForwardBarcode, SkipValidation.Yes),
            ReverseBarcode = new ReverseBarcode(assay.ReverseBarcode, SkipValidation.Yes),
            AssayType = Enum.Parse<AssayType>(assay.AssayType),
            AssayCategory = Enum.Parse<AssayCategory>(assay.AssayCategory),
            Block = Enum.Parse<Block>(assay.Block),
            PlateControlLotFactor = new PlateControlLotFactor(assay.PcLotFactor),
            LowerLimit = new LowerLimit(assay.PcLimits.PcLowerLimit),
            UpperLimit = new UpperLimit(assay.PcLimits.PcUpperLimit)
        };
    }
}
