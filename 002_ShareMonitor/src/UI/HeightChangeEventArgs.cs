/*
 * Immutable event arguments for CollapsibleControl. CollapseEventArgs carries the direction of a
 * switch and the height to come, and HeightChangeEventArgs carries a new and a previous minimum
 * height. Both are set only in their constructors.
 */
using System;


namespace ShareMonitor.UI
{
  /// <summary>
  /// Argument for the collapsed state changed.
  /// </summary>
  public sealed class CollapseEventArgs : EventArgs
  {
    private bool m_toCollapse;

    public bool ToCollapse
    {
      get
      {
        return m_toCollapse;
      }
    }

    private int m_futureHeight;
    
    public int FutureHeight
    {
      get
      {
        return m_futureHeight;
      }
    }
    
    public CollapseEventArgs(bool toCollapse, int futureHeight)
    {
      m_toCollapse = toCollapse;
      m_futureHeight = futureHeight;
    }
  }

  /// <summary>
  /// Argument for the height change.
  /// </summary>
  public sealed class HeightChangeEventArgs : EventArgs
  {
    /// <summary>
    /// Holds the target minimum in MinimumHeightChanging and the applied one in
    /// MinimumHeightChanged.
    /// </summary>
    private int m_changedSize;

    public int ChangedSize
    {
      get
      {
        return m_changedSize;
      }
    }

    private int m_oldSize;

    public int OldSize
    {
      get
      {
        return m_oldSize;
      }
    }

    public HeightChangeEventArgs(int changedSize, int oldSize)
    {
      m_changedSize = changedSize;
      m_oldSize = oldSize;
    }
  }
}
