/*
 * Content control with no members of its own, giving styles and templates a distinct type to
 * target.
 */
using Avalonia.Controls;

namespace Lorlemex.Verity.Controls
{
    public class ListIconHeader : ContentControl
    {
    }
}
