/*
 * Positional record of one project event: time, user, optional software information, archive
 * version and reason.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

public record ProjectEvent(
    DateTime Timestamp,
    User User,
    SoftwareInformation? SoftwareInformation,
    Version PanelDataArchive,
    string Reason
);
