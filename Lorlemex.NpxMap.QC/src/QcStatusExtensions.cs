using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC
{
    /// <summary>
    /// OK is an interim status; these methods turn it into PASS and return every other status
    /// unchanged, so WARN and FAIL values are kept.
    /// </summary>
    public static class QcStatusExtensions
    {
        /// <summary>
        /// Will mark given status as passed, if given status is 'OK'.
        /// </summary>
        public static SampleBlockQcStatus MarkAsPassedIfOk(this SampleBlockQcStatus enumeration)
        {
            return enumeration == SampleBlockQcStatus.OK
                ? SampleBlockQcStatus.PASS
                : enumeration;
        }

        /// <summary>
        /// Will mark given status as passed, if given status is 'OK'.
        /// </summary>
        public static BlockQCStatus MarkAsPassedIfOk(this BlockQCStatus enumeration)
        {
            return enumeration == BlockQCStatus.OK
                ? BlockQCStatus.PASS
                : enumeration;
        }

        /// <summary>
        /// Will mark given status as passed, if given status is 'OK'.
        /// </summary>
        public static SystematicEffects MarkAsPassedIfOk(this SystematicEffects enumeration)
        {
            // SystematicEffects is treated as a flags enum elsewhere, so only the exact OK value
            // is mapped; a combination that includes other flags is returned as is.
            return enumeration == SystematicEffects.OK
                ? SystematicEffects.PASS
                : enumeration;
        }
    }
}
