namespace ShareMonitor.UI;

using System;

/// <summary>
/// Defines behaviors for a collapsible control.
/// </summary>
public interface ICollapsibleControl
{
    /// <summary>
    /// Happen when control is collapsed or expanded.
    /// </summary>
    event EventHandler<CollapseEventArgs> Collapsed;

    /// <summary>
    /// Happen when the control minimum height is about to change.
    /// </summary>
    event EventHandler<HeightChangeEventArgs> MinimumHeightChanging;

    /// <summary>
    /// Happen when the control minimum height was changed.
    /// </summary>
    event EventHandler<HeightChangeEventArgs> MinimumHeightChanged;

    /// <summary>
    /// Indicate whether this control is collapsed or not
    /// </summary>
    bool IsCollapsed { get; }

    /// <summary>
    /// Indicate whether this control can be expanded or not.
    /// the control may needs side information to calculate
    /// height, thus it cannot be expanded until it is attached
    /// to a parent or grandparent container such as panel or form.
    /// </summary>
    bool IsExpandable { get; }

    /// <summary>
    /// Indicate whether the form contains this control is minimized or not.
    /// </summary>
    bool IsParentFormMinimized { get; }

    /// <summary>
    /// Gets the minimum allowed height.
    /// </summary>
    /// <remarks>It will be accurate after the panel is shown.</remarks>
    int MinimumHeight { get; }

    /// <summary>
    /// Update the expanded height, then it should be reflected the body 
    /// height and auto-focus adjustment. This method mostly used for force 
    /// update the condition after calling same method up on children 
    /// components.
    /// </summary>
    void UpdateCachedExpandedHeight();
}
