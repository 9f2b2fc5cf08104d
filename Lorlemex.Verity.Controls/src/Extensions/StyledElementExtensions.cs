/*
 * Adds each string in the list to an Avalonia element's style classes, in list order.
 */
using Avalonia;
using System.Collections.Generic;

namespace Lorlemex.Verity.Controls.Extensions;

public static class StyledElementExtensions
{
    public static void AddClasses(this StyledElement element, List<string> classes)
    {
        foreach (var item in classes)
        {
            element.Classes.Add(item);
        }
    }
}
