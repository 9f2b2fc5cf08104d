// Adapter for 005 (MigraDoc 6 is not served): MigraDoc 6's Document and Colors names, handing on
// to MigraDocCore's document model.
using MigraDocCore.DocumentObjectModel;

namespace MigraDoc.DocumentObjectModel;

/// <summary>
/// The document 005 builds; MigraDocCore's Document is sealed, so this holds one and passes the
/// calls on. PdfDocumentRenderer renders the held document.
/// </summary>
public sealed class Document
{
    internal MigraDocCore.DocumentObjectModel.Document Inner { get; } = new();

    public DocumentInfo Info => Inner.Info;

    public Section LastSection => Inner.LastSection;

    public Section AddSection() => Inner.AddSection();

    /// <summary>
    /// Adds a style to the document's styles, replacing one of the same name.
    /// </summary>
    public void Add(Style style) => Inner.Add(style);
}

/// <summary>
/// The named colours 005 uses, as MigraDocCore has them.
/// </summary>
public static class Colors
{
    public static readonly Color White = MigraDocCore.DocumentObjectModel.Colors.White;
    public static readonly Color Black = MigraDocCore.DocumentObjectModel.Colors.Black;
}
