/*
 * Supplies the default CSV file name and the default index plate for each PlateLayoutTemplateType.
 * Both throw InvalidOperationException for an unlisted type.
 */
namespace Lorlemex.NpxMap.Common
{
    public static class PlateLayoutTemplateTypeExtensions
    {
        /// <summary>
        /// The two ExploreHT types differ only by the letter A or B in the file name.
        /// </summary>
        public static string GetDefaultFileName(this PlateLayoutTemplateType templateType)
            => templateType switch
            {
                PlateLayoutTemplateType.Explore3072 => "Plate_Layout_Template_Explore3072.csv",
                PlateLayoutTemplateType.ExploreHTIndexPlateA => "Plate_Layout_Template_A_ExploreHT.csv",
                PlateLayoutTemplateType.ExploreHTIndexPlateB => "Plate_Layout_Template_B_ExploreHT.csv",
                PlateLayoutTemplateType.Reveal => "Plate_Layout_Template_Reveal.csv",
                _ => throw new InvalidOperationException($"Unknown {nameof(PlateLayoutTemplateType)} {templateType}"),
            };

        /// <summary>
        /// Reveal shares IndexPlateA with the ExploreHT A template, while Explore3072 uses the
        /// numbered IndexPlate1.
        /// </summary>
        public static IndexPlateName GetDefaultIndexPlate(this PlateLayoutTemplateType templateType)
            => templateType switch
            {
                PlateLayoutTemplateType.Explore3072 => IndexPlateName.IndexPlate1,
                PlateLayoutTemplateType.ExploreHTIndexPlateA => IndexPlateName.IndexPlateA,
                PlateLayoutTemplateType.ExploreHTIndexPlateB => IndexPlateName.IndexPlateB,
                PlateLayoutTemplateType.Reveal => IndexPlateName.IndexPlateA,
                _ => throw new InvalidOperationException($"Unknown {nameof(PlateLayoutTemplateType)} {templateType}"),
            };
    }
}
