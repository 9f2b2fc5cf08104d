/*
 * Holds one sequencing run's flowcell type and side, recipe name and pass-filter read count, with
 * an optional library id.
 */
namespace Lorlemex.NpxMap.Common
{
    public class IlluminaMetadata
    {
        public required string FlowcellType { get; set; }
        public required string FlowcellSide { get; set; }
        public required string SequencingRecipeName { get; set; }
        public required long ReadsPassedFilter { get; set; }
        public string? IlluminaLibraryId { get; set; }
    }
}
