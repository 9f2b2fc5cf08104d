// Adapter for 005 (MigraDoc 6 is not served): MigraDoc 6's PdfDocumentRenderer, handing on to
// MigraDocCore's renderer.
using Document = MigraDoc.DocumentObjectModel.Document;

namespace MigraDoc.Rendering;

/// <summary>
/// Lays out a document and renders it into a PDF document, always with Unicode text as MigraDoc 6
/// does, so text outside the ANSI code page keeps its glyphs.
/// </summary>
public class PdfDocumentRenderer : MigraDocCore.Rendering.PdfDocumentRenderer
{
    public PdfDocumentRenderer() : base(true)
    {
    }

    public new Document Document
    {
        set => base.Document = value.Inner;
    }
}
