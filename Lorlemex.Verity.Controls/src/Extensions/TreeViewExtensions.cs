/*
 * Keeps TreeView items in step with the selected node view model. It finds the TreeViewItem whose
 * DataContext is an ITreeNode with the selected NodeId. For a nested item it then marks the parent
 * with the "child-selected" class and expands or toggles it. The search briefly expands collapsed
 * items and forces a layout pass so their child containers exist, then collapses them again. It
 * also strips "child-selected" from each item it visits.
 */
using Avalonia.Controls;
using Avalonia.LogicalTree;
using System.Linq;
using Lorlemex.Verity.Controls.Interfaces;
using Avalonia.Layout;
using System;

namespace Lorlemex.Verity.Controls.Extensions;

public static class TreeViewExtensions
{
    public static void UpdateTreesOnSelectionChanged(this TreeView treeView)
    {
        if (treeView.SelectedItem is not ITreeNode selectedNodeVm)
        {
            return;
        }

        // Clear "child-selected" class from all items
        foreach (var item in treeView.GetLogicalChildren())
        {
            if (item is TreeViewItem treeViewItem)
            {
                treeViewItem.Classes.Remove("child-selected");
            }
        }

        // Only a nested item, one whose logical parent is a TreeViewItem, gets focus and a marked,
        // expanded parent. A top-level selection is left as it is after the class reset.
        var nestedItem = treeView.GetTreeViewItem(selectedNodeVm.NodeId);
        var parentItem = nestedItem?.GetLogicalParent() as TreeViewItem;
        if (parentItem != null)
        {
            nestedItem!.Focus();
            treeView.ExpandSubTree(parentItem);
            parentItem.Classes.Add("child-selected");
        }
    }

    public static void ToggleExpansion(this TreeView treeView)
    {
        if (treeView.SelectedItem is not ITreeNode selectedNodeVm)
        {
            return;
        }

        var nestedItem = treeView.GetTreeViewItem(selectedNodeVm.NodeId);
        if (nestedItem == null)
        {
            return;
        }

        // A nested selection toggles its parent open or shut, while a top-level selection toggles
        // itself.
        var parentItem = nestedItem?.GetLogicalParent() as TreeViewItem;
        if (parentItem != null)
        {
            parentItem.IsExpanded = !parentItem.IsExpanded;
            parentItem.Classes.Add("child-selected");
        }
        else
        {
            nestedItem.IsExpanded = !nestedItem.IsExpanded;
        }
    }


    internal static TreeViewItem? GetTreeViewItem(this TreeView treeView, Guid nodeId)
    {
        var nestedItem = treeView.GetLogicalChildren()
                            .OfType<TreeViewItem>()
                            .FirstOrDefault(item => MarkDone(item, nodeId));

        // The search reaches only two levels: top-level items first, then their direct child
        // items. A node deeper than that is not found, and null is returned.
        nestedItem ??= treeView.GetLogicalChildren()
                            .OfType<TreeViewItem>()
                            .SelectMany(item => item.GetLogicalChildren().OfType<TreeViewItem>())
                            .FirstOrDefault(subItem => MarkDone(subItem, nodeId));

        return nestedItem;

        bool MarkDone(TreeViewItem item, Guid nodeId)
        {
            item.Classes.Remove("child-selected");
            if (!item.IsExpanded)
            {   // we need to expand and update layout to access the panel with children of this item
                treeView.ExpandSubTree(item);
                item.UpdateLayout();
                // Collapsing again restores the item's earlier state, so the search does not leave
                // items expanded.
                treeView.CollapseSubTree(item);
            }

            // The explicit cast throws InvalidCastException if the DataContext is set but is not
            // an ITreeNode.
            var loadVm = (ITreeNode?)item.DataContext;
            if (loadVm == null)
            {
                return false;
            }

            return loadVm.NodeId == nodeId;
        }
    }
}
