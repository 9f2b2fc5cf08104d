/*
 * Maps an assay barcode set value to a panel by choosing a lookup table from the product type.
 * Explore HT accepts values 1 to 8 and Reveal accepts only 1. Every other product or value throws
 * PreProcessingException.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing
{
	/// <summary>
	/// AssayBarcodeSet extension methods.
	/// </summary>
	public static class AssayBarcodeSetExtensions
	{
		/// <summary>
		/// GetPanel extension method.
		/// </summary>
		/// <param name="assayBarcodeSet">assayBarcodeSet</param>
		/// <param name="product">product</param>
		/// <returns>Panel</returns>
		/// <exception cref="PreProcessingException"></exception>
		public static Panel GetPanel(this AssayBarcodeSet assayBarcodeSet, ProductType product)
		{
			switch (product)
			{
				case ProductType.Explore3072:
					throw new PreProcessingException("Converting AssayBarcodeSet to Panel for Explore 3072");

				case ProductType.ExploreHT:
					// The table is not in letter order. For example, value 1 gives Panel.F and
					// value 3 gives Panel.A, so the panel cannot be worked out from the value's
					// position.
					var htpanel = assayBarcodeSet.Value switch
					{
						1 => Panel.F,
						2 => Panel.E,
						3 => Panel.A,
						4 => Panel.G,
						5 => Panel.B,
						6 => Panel.C,
						7 => Panel.H,
						8 => Panel.D,
						_ => throw new PreProcessingException($"Converting AssayBarcodeSet {assayBarcodeSet.Value} to Explore HT block"),
					};
					return htpanel;

				case ProductType.Reveal:
					// Reveal has one valid value: 1, which gives Panel.O.
					var revealpanel = assayBarcodeSet.Value switch
					{
						1 => Panel.O,
						_ => throw new PreProcessingException($"Converting AssayBarcodeSet {assayBarcodeSet.Value} to Reveal panel"),
					};
					return revealpanel;

				default:
					throw new PreProcessingException($"Converting AssayBarcodeSet to panel/block for product {product}");
			}
		}
	}
}
