namespace Lorlemex.NpxMap.PreProcessing
{
	/// <summary>
	/// Read extension methods.
	/// </summary>
	public static class ReadExtensions
	{
		private const string CLIPPED_COLLAPSED_COMMON3 = "CTGAGTCTCTAGTATCAG";

		/// <summary>
		/// SplitToCollapsedParts extension method.
		/// </summary>
		/// <param name="read">read</param>
		/// <returns>Collapsed parts split</returns>
		public static string[] SplitToCollapsedParts(this Read read)
		{
			ReadCol read1_value = new (read);

			// With a count of 2, only the first occurrence splits. The result has two parts when
			// the common sequence is present and one part (the whole value) when it is not.
			var collapsedSplit = read1_value.Value.Split(new string[] { CLIPPED_COLLAPSED_COMMON3 }, 2, StringSplitOptions.None);

			return collapsedSplit;
		}
	}
}
