/*
 * Converts an EstimatedPanel to a Panel by parsing its Value text as a member name or number.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.QC
{
    public static class EstimatedPanelExtensions
    {
        public static Panel ToPanel(this EstimatedPanel estimatedPanel)
        {
            // Panels that are not available are rejected before parsing. Both they and unparsable
            // values throw ExploreException.
            if (!estimatedPanel.IsNotAvailable() && Enum.TryParse(estimatedPanel.Value, out Panel panel))
            {
                return panel;
            }

            throw new ExploreException("Can not convert estimated panel type " + estimatedPanel.Value);
        }
    }
}
