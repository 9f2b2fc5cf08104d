using System.Collections.Generic;
using System.Linq;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Mixins;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Controls.Utils;
using Avalonia.Collections;
using Avalonia.Collections.Pooled;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using Avalonia.LogicalTree;

using Lorlemex.Verity.Controls.Extensions;
using Lorlemex.Verity.Controls.Interfaces;


namespace Lorlemex.Verity.Controls;

/// <summary>
/// Tree view that swallows all key input and selects only on pointer press. Selecting a node
/// focuses it, expands its parent and marks the parent with the "child-selected" class.
/// </summary>
public class LorlemexTree : TreeView
{
	protected override void OnKeyDown(KeyEventArgs e)
	{
		// Don't want the TreeView controls to handle key events.
		e.Handled = true;
	}

	protected override void OnPointerPressed(PointerPressedEventArgs e)
	{
		var source = e.Source as Visual;
		if (source is null)
		{
			return;
		}

		// Marks the press handled only when a selection was actually made from the pressed
		// element, so presses elsewhere keep routing.
		e.Handled = UpdateSelectionFromEventSource(source, true, false, false, false);
	}

	protected override void OnLoaded(Avalonia.Interactivity.RoutedEventArgs e)
	{
		base.OnLoaded(e);
		// Subscribed on load and removed on unload so a detached tree holds no handler and
		// reloading never subscribes twice.
		this.SelectionChanged += OnSelectionChanged;
	}

	protected override void OnUnloaded(Avalonia.Interactivity.RoutedEventArgs e)
	{
		base.OnUnloaded(e);
		this.SelectionChanged -= OnSelectionChanged;
	}	

  /* OnSelectionChanged()
   * 
   * This event handler is called when the selection changes.  It focuses the
   * selected TreeViewItem in the UI and expands its parent item.
   */
	protected void OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
	{
		// Selections that are not ITreeNode, including null, are handled and skip the focus and
		// expand steps.
		if (SelectedItem is not ITreeNode selectedNode)
		{
			e.Handled = true;
			return;
		}

		// Remove the child-selected class from all other items.
		// Get the item.
		// Expand the root item.
		// Add the child-selected class to the selected items parent,
		// which should now be the root item.
		foreach (var child in this.LogicalChildren)
		{
			if (child is TreeViewItem item)
			{
				item.Classes.Remove("child-selected");
			}
		}

		var tvi = this.GetTreeViewItem(selectedNode.NodeId);
		// Only nodes with a TreeViewItem as logical parent are focused and expanded. Top-level
		// items have no such parent and get neither.
		if (tvi?.GetLogicalParent() is TreeViewItem root)
		{
			tvi.Focus();
			ExpandSubTree(root);
			root.Classes.Add("child-selected");
		}

		if (e.Source is Visual source)
		{
			e.Handled = UpdateSelectionFromEventSource(source, true, false, false, false);
		}
		else
		{
			e.Handled = false;
		}
	}
}
