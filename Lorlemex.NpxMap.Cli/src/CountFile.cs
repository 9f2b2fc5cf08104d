/*
 * Describes the counts CSV for one plate layout and lot. Its name joins the layout's file name,
 * the index plate's short name, and the lot's panel or block name for the layout's product type.
 */
using System.IO;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli {
    public class CountFile {
        public Lot Lot { get; }
        public GenPlateLayout PlateLayout { get; }
        public string FileName { get; }
        public string FileNameWithoutExtension { get; }
        public string FilePath { get; }

        public CountFile(GenPlateLayout plateLayout, Lot lot, string folder) {
            Lot = lot;
            PlateLayout = plateLayout;
            var productType = PlateLayout.ProductType;
            FileName = $"counts_{plateLayout.FileNameWithoutExtension}_{plateLayout.IndexPlate.ToShortName()}_{LotExtensions.PanelOrBlockName(lot, productType)}.csv";
            FileNameWithoutExtension = Path.GetFileNameWithoutExtension(FileName);
            // With a null folder, FilePath stays null and only the name is known. For example,
            // layout "run1", plate "P1" and panel "X" give counts_run1_P1_X.csv.
            if (folder != null) {
                FilePath = Path.Join(folder, FileName);
            }
        }
    }
}
