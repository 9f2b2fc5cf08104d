namespace Lorlemex.Verity.Controls.Interfaces;

/// <summary>
/// An item of a LorlemexTree; the tree finds the item's TreeViewItem by NodeId.
/// </summary>
public interface ITreeNode
{
    Guid NodeId { get; }
}
