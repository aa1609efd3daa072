/*
 * Gives a user control two states: collapsed to a fixed height, and expanded to a cached or
 * default height. Each switch is reported to the owner. Collapse and Expand set Size, MinimumSize
 * and MaximumSize together. They raise MinimumHeightChanging before the resize, then Collapsed and
 * MinimumHeightChanged after it, and finally call OnStateSwitched. While the parent form is
 * minimized or NeedDelayCollapseExpand is set, both only record the request in LastDelayedCommand,
 * which UpdateDelayedStateSwitch replays later. Changing IsExpandable drives a collapse or a
 * non-manual expand.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace ShareMonitor.UI
{
  /// <summary>
  /// Each collapsible control has three height properties:
  /// CollapsedHeight, CachedExpandedHeight and DefaultExpandedHeight.
  /// </summary>
  public class CollapsibleControl : UserControl, ICollapsibleControl
  {
    /// <summary>
    /// Stays true until the first Collapse or Expand runs. That first call sets IsCollapsed to the
    /// state being left, before the switch sets the new one.
    /// </summary>
    private bool m_isFirstTimeCollapseExpand = true;

    #region properties that need to be implemented in the derived class

    /// <summary>
    /// Fixed height in pixels of the collapsed control. Collapse uses it for Size, MinimumSize and
    /// MaximumSize alike, and derived classes may override it.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public virtual int CollapsedHeight
    {
      get
      {
        // constant
        return 20;
      }
    }

    /// <summary>
    /// Smallest height allowed while expanded, which Expand writes into MinimumSize. Unless
    /// overridden it equals DefaultExpandedHeight, so a default expanded control cannot be shrunk
    /// below 80.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public virtual int MinimumExpandedHeight
    {
      get
      {
        return DefaultExpandedHeight;
      }
    }

    /// <summary>
    /// Backing value of 80; only this class can change it, through the private setter.
    /// </summary>
    int m_defaultExpandedHeight = 80;
    public virtual int DefaultExpandedHeight
    {
      get
      {
        return m_defaultExpandedHeight;
      }
      private set
      {
        m_defaultExpandedHeight = value;
      }
    }

    /// <summary>
    /// Height restored by a manual Expand; the constructor seeds it with DefaultExpandedHeight.
    /// </summary>
    private int  m_cachedExpandedHeight;

    [System.ComponentModel.Browsable(false)]
    public int CachedExpandedHeight
    {
      get
      {
        return m_cachedExpandedHeight;
      }
      private set
      {
        m_cachedExpandedHeight = value;
      }
    }

    /// <summary>
    /// Stores the given height as it is, with none of the checks made by the parameterless
    /// overload.
    /// </summary>
    public void UpdateCachedExpandedHeight(int height)
    {
      CachedExpandedHeight = height;
    }

    #endregion
    
    #region methods

    public CollapsibleControl()
    {
      // Together these three styles paint the control off-screen and only in WM_PAINT, which
      // reduces flicker while it resizes.
      SetStyle(ControlStyles.DoubleBuffer, true);
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      
      m_cachedExpandedHeight = DefaultExpandedHeight;
    }

    /// <summary>
    /// A toggle from collapsed always expands as a manual command, so it returns to
    /// CachedExpandedHeight rather than the default.
    /// </summary>
    public void SwitchState()
    {
      if (IsCollapsed)
      {
        Expand(true);
      }
      else
      {
        Collapse();
      }
    }

    /// <summary>
    /// Starts true, so a new control reports collapsed before any switch, although the constructor
    /// does not set its size to CollapsedHeight.
    /// </summary>
    private bool m_isCollapsed = true;

    public void Collapse()
    {
      // While delayed, only the latest request is kept and nothing is resized. A Collapse after an
      // Expand overwrites Expanded with Collapsed.
      if (NeedDelayCollapseExpand)
      {
        LastDelayedCommand = CollapseExpandState.Collapsed;
        return;
      }
      // Clears the pending command so a later UpdateDelayedStateSwitch does not replay a stale
      // one.
      LastDelayedCommand = CollapseExpandState.None;

      if (m_isFirstTimeCollapseExpand)
      {
        m_isFirstTimeCollapseExpand = false;
        IsCollapsed = false;
      }
      // Captured before MinimumSize changes so both height events can report the previous minimum.
      int oldSize = MinimumHeight;

      if (null != MinimumHeightChanging)
      {
        // Listeners see the target minimum, CollapsedHeight, and the current one before any size
        // is touched.
        MinimumHeightChanging(this, new HeightChangeEventArgs(CollapsedHeight, oldSize));
      }

      // With minimum and maximum both at CollapsedHeight (20 by default), the collapsed control
      // cannot be resized.
      Size = new Size(Size.Width, CollapsedHeight);
      MinimumSize = new Size(MinimumSize.Width, CollapsedHeight);
      MaximumSize = new Size(MaximumSize.Width, CollapsedHeight);
      IsCollapsed = true;

      if (null != Collapsed)
      {
        Collapsed(this, new CollapseEventArgs(true, CollapsedHeight));
      }

      if (null != MinimumHeightChanged)
      {
        // MinimumHeight now reads the new MinimumSize.Height, for example 20 against an old 80.
        MinimumHeightChanged(this, new HeightChangeEventArgs(MinimumHeight, oldSize));
      }

      OnStateSwitched(true);
    }

    public void Expand(bool isManualCmd)
    {
      if (NeedDelayCollapseExpand)
      {
        LastDelayedCommand = CollapseExpandState.Expanded;
        return;
      }
      LastDelayedCommand = CollapseExpandState.None;

      if (m_isFirstTimeCollapseExpand)
      {
        m_isFirstTimeCollapseExpand = false;
        IsCollapsed = true;
      }
      int oldSize = MinimumHeight;

      if (null != MinimumHeightChanging)
      {
        MinimumHeightChanging(
          this, new HeightChangeEventArgs(MinimumExpandedHeight, oldSize));
      }

      int height;
      // A manual expand, as from SwitchState, restores the cached height. An automatic one, from
      // an IsExpandable change or a replayed delayed command, uses DefaultExpandedHeight.
      if (isManualCmd)
      {
        height = CachedExpandedHeight;
      }
      else
      {
        height = DefaultExpandedHeight;
      }

      MinimumSize = new Size(MinimumSize.Width, MinimumExpandedHeight);
      // A zero maximum size means no maximum, so the expanded control can grow freely above
      // MinimumExpandedHeight.
      MaximumSize = new Size(0, 0);
      // Size is set after the limits so the new height is not clamped by the collapsed maximum,
      // which was CollapsedHeight.
      Size = new Size(Size.Width, height);
      IsCollapsed = false;

      if (null != Collapsed)
      {
        // The same Collapsed event reports both directions; here ToCollapse is false and
        // FutureHeight carries the expanded height.
        Collapsed(this, new CollapseEventArgs(false, height));
      }

      if (null != MinimumHeightChanged)
      {
        MinimumHeightChanged(this, new HeightChangeEventArgs(MinimumHeight, oldSize));
      }

      OnStateSwitched(false);
    }

    /// <summary>
    /// Override to receive notification of the control's state switch between
    /// expanded and collapsed.
    /// </summary>
    /// <param name="isCollapsed">True if the control is collapsed, false otherwise.</param>
    protected virtual void OnStateSwitched(bool isCollapsed) { }

    /// <summary>
    /// Override to receive notification of the expanded flag changed.
    /// </summary>
    protected virtual void OnExpandibleChanged()
    {
      // Called from the IsExpandable setter only when the value actually changes.
      if (IsExpandable)
      {
        // This will automatically change the IsCollapsed state.
        Expand(false);
      }
      else
      {
        Collapse();
      }
    }

    /// <summary>
    /// Indicate what the last delayed command was
    /// </summary>
    public enum CollapseExpandState { None, Collapsed, Expanded };
    CollapseExpandState m_lastDelayedCommand = CollapseExpandState.None;
    [System.ComponentModel.Browsable(false)]
    public CollapseExpandState LastDelayedCommand
    {
      get
      {
        return m_lastDelayedCommand;
      }
      set
      {
        m_lastDelayedCommand = value;
      }
    }

    /// <summary>
    /// This method should be called when the control receives the restore message
    /// from the parent form.
    /// </summary>
    public void UpdateDelayedStateSwitch()
    {
      // Expand is replayed as non-manual, so it uses DefaultExpandedHeight rather than the cached
      // height. If the control is still delayed, the call records the command again instead of
      // acting.
      if (CollapseExpandState.Collapsed == LastDelayedCommand)
      {
        Collapse();
      }
      else if (CollapseExpandState.Expanded == LastDelayedCommand)
      {
        Expand(false);
      }
    }

    bool m_needDelayCollapseExpand = false;
    [System.ComponentModel.Browsable(false)]
    public bool NeedDelayCollapseExpand
    {
      get
      {
        // The delay also applies whenever the owning form is minimized, whatever the stored flag
        // says.
        return m_needDelayCollapseExpand || IsParentFormMinimized;
      }
      set
      {
        m_needDelayCollapseExpand = value;
      }
    }

    #endregion

    #region Events and Delegates

    /// <summary>
    /// Notify owner control the current state of this collapsible control.
    /// </summary>
    public event EventHandler<CollapseEventArgs> Collapsed;

    /// <summary>
    /// Only notify when the minimum height is been changed.
    /// </summary>
    public virtual event EventHandler<HeightChangeEventArgs> MinimumHeightChanged;

    /// <summary>
    /// Notification of the minimum height is about to be changed.
    /// </summary>
    public virtual event EventHandler<HeightChangeEventArgs> MinimumHeightChanging;

    #endregion

    #region properties that shouldn't be modified by the derived class

    [System.ComponentModel.Browsable(false)]
    public bool IsCollapsed
    {
      get
      {
        return m_isCollapsed;
      }
      private set
      {
        m_isCollapsed = value;
      }
    }

    bool m_isExpandEnable = false;
    [System.ComponentModel.Browsable(false)]
    public virtual bool IsExpandable
    {
      get
      {
        return m_isExpandEnable;
      }
      protected set
      {
        // An equal value is ignored, so setting the same value twice does not trigger another
        // collapse or expand.
        if (value != m_isExpandEnable)
        {
          m_isExpandEnable = value;
          OnExpandibleChanged();
        }
      }
    }

    [System.ComponentModel.Browsable(false)]
    public bool IsParentFormMinimized
    {
      get
      {
        // A control not yet placed on a form has no form, which counts as not minimized.
        Form form = FindForm();

        return (null != form && FormWindowState.Minimized == form.WindowState);
      }
    }

    [System.ComponentModel.Browsable(false)]
    public int MinimumHeight
    {
      get
      {
        return MinimumSize.Height;
      }
    }

    public void UpdateCachedExpandedHeight()
    {
      // Only an expanded height is cached.
      if (IsCollapsed) return;

      // When the expanded minimum equals the collapsed height, a small expanded height is not
      // kept. For example, Height 50 with a default of 80 caches 80.
      if (Height < DefaultExpandedHeight
        && MinimumExpandedHeight == CollapsedHeight)
      {
        CachedExpandedHeight = DefaultExpandedHeight;
      }
      else
      {
        CachedExpandedHeight = Height;
      }
    }

    #endregion

  }
}
