/*
 * A SplitContainer that takes the first control of each panel as a collapsible child and is itself
 * collapsible, so containers can nest through the bottom panel. UpdateContainedControls must run
 * after the children are placed; until then both child properties are null and OnLayout falls back
 * to the base layout. Child events for minimum-height changes and collapses update panel minimum
 * sizes, this container's height and FixedPanel, and are raised again by this container, so they
 * climb the nesting chain. During layout, FixedPanel is chosen from whether the height is growing,
 * the resize flags pushed down the bottom chain and the children's minimum heights, so that a
 * resize takes space from the right panel.
 */
using System;
using System.Windows.Forms;

namespace ShareMonitor.UI
{
   internal class WSMSplitContainer : SplitContainer, ICollapsibleControl
   {
      private ICollapsibleControl m_topChildControl;
      private ICollapsibleControl m_bottomChildControl;
      /// <summary>
      /// This flag and the next one are pushed down to every nested container through the bottom
      /// panel.
      /// </summary>
      private bool m_isParentFormResizing;
      private bool m_isParentControlResizing;
      /// <summary>
      /// Panel1 height captured when a splitter drag starts. OnLayout compares against it to set
      /// SplitterMoveUp.
      /// </summary>
      private int m_cachedTopHeight;
      private bool m_splitterMoveUp;
      private bool m_isSplitterClicked;
      private bool m_cachedIsCollapsed;
      /// <summary>
      /// Height seen at the previous OnResize. m_grownHeight is the difference, which is positive
      /// when the container grew.
      /// </summary>
      private int m_bufferHeight;
      private int m_grownHeight;

      [System.ComponentModel.Browsable(false)]
      public ICollapsibleControl TopChildControl
      {
         get { return this.m_topChildControl; }
         private set { this.m_topChildControl = value; }
      }

      [System.ComponentModel.Browsable(false)]
      public ICollapsibleControl BottomChildControl
      {
         get { return this.m_bottomChildControl; }
         private set { this.m_bottomChildControl = value; }
      }

      public WSMSplitContainer()
         : base()
      {
         // With Panel1 fixed, a plain resize changes only the bottom panel.
         FixedPanel = FixedPanel.Panel1;
         m_bufferHeight = Size.Height;
         // Placeholder minimums until the children's minimum-height events set the real ones.
         Panel1MinSize = 20;
         Panel2MinSize = 20;
      }

      /// <summary>
      /// Both panels must already hold a control that implements ICollapsibleControl. Otherwise the
      /// cast gives null and the subscriptions throw.
      /// </summary>
      public void UpdateContainedControls()
      {
         TopChildControl = Panel1.Controls[0] as ICollapsibleControl;
         BottomChildControl = Panel2.Controls[0] as ICollapsibleControl;

         TopChildControl.MinimumHeightChanging += m_panel1FilledChild_MinimumHeightChanging;
         BottomChildControl.MinimumHeightChanging += m_panel2FilledChild_MinimumHeightChanging;
         TopChildControl.MinimumHeightChanged += m_panel1FilledChild_MinimumHeightChanged;
         BottomChildControl.MinimumHeightChanged += m_panel2FilledChild_MinimumHeightChanged;
         TopChildControl.Collapsed += m_panel1FilledChild_Collapsed;
         BottomChildControl.Collapsed += m_panel2FilledChild_Collapsed;
      }

      /// <summary>
      /// Adds the top child's height, the bottom child's height and the splitter width. When the
      /// bottom child is a nested container, its own wanted height is used instead. For example,
      /// top 100, nested 200 and splitter 4 give 304.
      /// </summary>
      public int GetWantedHeight()
      {
         Control panel1 = TopChildControl as Control;
         Control panel2 = BottomChildControl as Control;

         int wantedHeight = panel2.Height;
         WSMSplitContainer visibleNestedChild = panel2 as WSMSplitContainer;
         if (visibleNestedChild != null)
         {
            wantedHeight = visibleNestedChild.GetWantedHeight();
         }

         return GetHeight(panel1.Height, wantedHeight);
      }

      private int GetMinimumHeight(int panel1MinSize, int panel2MinSize)
      {
         return GetHeight(panel1MinSize, panel2MinSize);
      }

      /// <summary>
      /// For example, 100 + 150 + splitter 4 = 254.
      /// </summary>
      public int GetHeight(int panel1Size, int panel2Size)
      {
         return panel1Size + panel2Size + SplitterWidth;
      }

      [System.ComponentModel.Browsable(false)]
      public bool IsParentFormResizing
      {
         get
         {
            return m_isParentFormResizing;
         }
         set
         {
            WSMSplitContainer visibleNestedChild = BottomChildControl as WSMSplitContainer;
            if (visibleNestedChild != null)
            {
               // Going through the property reaches the whole chain, as IsParentControlResizing does.
               visibleNestedChild.IsParentFormResizing = value;
            }
            m_isParentFormResizing = value;
         }
      }

      [System.ComponentModel.Browsable(false)]
      public bool IsParentControlResizing
      {
         get
         {
            return m_isParentControlResizing;
         }
         // The nested container is updated before this one, so the whole bottom chain ends up with
         // the same value.
         set
         {
            WSMSplitContainer visibleNestedChild = BottomChildControl as WSMSplitContainer;
            if (visibleNestedChild != null)
            {
               visibleNestedChild.IsParentControlResizing = value;
            }
            m_isParentControlResizing = value;
         }
      }

      /// <summary>
      /// Only the nested child's flag is changed here, not this container's own flag.
      /// </summary>
      private void SetIsPanel2ChildParentFormResizing(bool value)
      {
         WSMSplitContainer visibleNestedChild = BottomChildControl as WSMSplitContainer;
         if (visibleNestedChild != null)
         {
            visibleNestedChild.IsParentFormResizing = value;
         }
      }

      /// <summary>
      /// Marks the bottom chain during this container's splitter drag, so their OnLayout applies
      /// the Panel1-minimum rule.
      /// </summary>
      private void SetIsPanel2ChildParentControlResizing(bool value)
      {
         WSMSplitContainer visibleNestedChild = BottomChildControl as WSMSplitContainer;
         if (visibleNestedChild != null)
         {
            visibleNestedChild.IsParentControlResizing = value;
         }
      }

      /// <summary>
      /// Raised when a splitter drag starts and ends, before this container's own bookkeeping runs.
      /// </summary>
      public event EventHandler SplitBeginHandler;
      public event EventHandler SplitEndHandler;

      /// <summary>
      /// Updated only in OnLayout while a drag is in progress.
      /// </summary>
      [System.ComponentModel.Browsable(false)]
      public bool SplitterMoveUp
      {
         get { return m_splitterMoveUp; }
         private set
         { m_splitterMoveUp = value; }
      }

      [System.ComponentModel.Browsable(false)]
      private bool IsSplitterClicked
      {
         get { return m_isSplitterClicked; }
         set
         { m_isSplitterClicked = value; }
      }

      /// <summary>
      /// Only a single left click inside the splitter rectangle starts drag tracking; double clicks
      /// are ignored.
      /// </summary>
      protected override void OnMouseDown(MouseEventArgs e)
      {
         base.OnMouseDown(e);
         if (SplitterRectangle.Contains(e.Location) &&
            (e.Button == System.Windows.Forms.MouseButtons.Left && e.Clicks == 1))
         {
            IsSplitterClicked = true;
            this.RaiseSplitBegin();
         }
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
         base.OnMouseUp(e);
         if (IsSplitterClicked)
         {
            this.RaiseSplitEnd();
            IsSplitterClicked = false;
         }
      }

      /// <summary>
      /// Handlers run first. Then the top height is cached and the nested chain is flagged as
      /// resizing.
      /// </summary>
      private void RaiseSplitBegin()
      {
         if (this.SplitBeginHandler != null)
         {
            this.SplitBeginHandler(this, EventArgs.Empty);
         }
         m_cachedTopHeight = Panel1.Height;
         this.SetIsPanel2ChildParentControlResizing(true);
      }

      /// <summary>
      /// After the drag, both children refresh their cached expanded heights before the nested flag
      /// is cleared.
      /// </summary>
      private void RaiseSplitEnd()
      {
         if (this.SplitEndHandler != null)
         {
            this.SplitEndHandler(this, EventArgs.Empty);
         }
         this.UpdateCachedExpandedHeight();
         this.SetIsPanel2ChildParentControlResizing(false);
      }

      /// <summary>
      /// Panel2 is fixed while the splitter and height move, so the bottom keeps its size and the
      /// container absorbs the top's change. For example, top 20, bottom 150 and splitter 4 give
      /// Height 174. After a collapse, Panel1 is fixed again so later resizes leave the collapsed
      /// top alone.
      /// </summary>
      private void m_panel1FilledChild_Collapsed(object sender, CollapseEventArgs e)
      {
         FixedPanel = FixedPanel.Panel2;
         SplitterDistance = e.FutureHeight;
         Height = GetHeight(e.FutureHeight, Panel2.Height);
         if ( e.ToCollapse )
         {
            FixedPanel = FixedPanel.Panel1;
         }
         ChildrenCollapsed(e.FutureHeight, Panel2.Height);
      }

      /// <summary>
      /// Panel1 is fixed, so the new Height lands entirely in Panel2. After a collapse, Panel2 is
      /// fixed to hold the collapsed bottom still.
      /// </summary>
      private void m_panel2FilledChild_Collapsed(object sender, CollapseEventArgs e)
      {
         FixedPanel = FixedPanel.Panel1;
         this.Height = GetHeight(Panel1.Height, e.FutureHeight);
         if (e.ToCollapse)
         {
            FixedPanel = FixedPanel.Panel2;
         }
         ChildrenCollapsed(Panel1.Height, e.FutureHeight);
      }

      /// <summary>
      /// The splitter is locked while either child is collapsed. The container reports itself
      /// collapsed only when both children are, and it passes the total future height upward.
      /// </summary>
      private void ChildrenCollapsed(int panel1FutureHeight , int panel2FutureHeight)
      {
         this.IsSplitterFixed = TopChildControl.IsCollapsed || BottomChildControl.IsCollapsed;
         bool callCollapsedHandler = (TopChildControl.IsCollapsed && BottomChildControl.IsCollapsed);
         if (this.Collapsed != null)
         {
            this.Collapsed(this,new CollapseEventArgs(callCollapsedHandler, panel1FutureHeight + 
               panel2FutureHeight + SplitterWidth));
         }
         m_cachedIsCollapsed = callCollapsedHandler;
      }

      /// <summary>
      /// Panel1MinSize drops to 0 so the top panel can shrink before the new minimum is known. The
      /// announced future minimum is the new top minimum plus the bottom minimum plus the splitter.
      /// </summary>
      private void m_panel1FilledChild_MinimumHeightChanging(object sender, HeightChangeEventArgs e)
      {
         FixedPanel = FixedPanel.Panel2;
         Panel1MinSize = 0;
         int futureMinimumHeight = GetMinimumHeight(e.ChangedSize, this.BottomChildControl.MinimumHeight);
         this.RaiseMinimumHeightChanging(futureMinimumHeight);
      }

      /// <summary>
      /// Mirror of the top handler: Panel2 loses its minimum and Panel1 is fixed while the new
      /// minimum is announced.
      /// </summary>
      private void m_panel2FilledChild_MinimumHeightChanging(object sender, HeightChangeEventArgs e)
      {
         FixedPanel = FixedPanel.Panel1;
         Panel2MinSize = 0;
         int futureMinimumHeight = GetMinimumHeight(this.TopChildControl.MinimumHeight, e.ChangedSize);
         this.RaiseMinimumHeightChanging(futureMinimumHeight);
      }

      private void RaiseMinimumHeightChanging(int futureMinHeight)
      {
         if (this.MinimumHeightChanging != null)
         {
            this.MinimumHeightChanging(this, new HeightChangeEventArgs(futureMinHeight, this.MinimumHeight));
         }
      }

      /// <summary>
      /// Restores Panel1MinSize from the child's minimum after the zero set during the changing
      /// event. It then raises the event again with MinimumHeight and the value read just before.
      /// </summary>
      private void m_panel1FilledChild_MinimumHeightChanged(object sender, HeightChangeEventArgs e)
      {
         int oldMinHeight = this.MinimumHeight;
         Panel1MinSize = TopChildControl.MinimumHeight;
         this.RaiseMinimumHeightChanged(oldMinHeight);
      }

      private void m_panel2FilledChild_MinimumHeightChanged(object sender, HeightChangeEventArgs e)
      {
         int oldMinHeight = this.MinimumHeight;
         Panel2MinSize = BottomChildControl.MinimumHeight;
         this.RaiseMinimumHeightChanged(oldMinHeight);
      }

      private void RaiseMinimumHeightChanged(int oldMinHeight)
      {
         if (this.MinimumHeightChanged != null)
         {
            this.MinimumHeightChanged(this, new HeightChangeEventArgs(this.MinimumHeight, oldMinHeight));
         }
      }

      /// <summary>
      /// True only when the last OnResize increased the height. A zero change counts as not
      /// growing.
      /// </summary>
      [System.ComponentModel.Browsable(false)]
      private bool IsHeightGrowing
      {
         get
         {
            return (m_grownHeight > 0);
         }
      }

      /// <summary>
      /// Before UpdateContainedControls runs, only the base layout happens.
      /// </summary>
      protected override void OnLayout(LayoutEventArgs e)
      {
         if (this.TopChildControl == null || this.BottomChildControl == null)
         {
            base.OnLayout(e);
            return;
         }

         if (IsSplitterClicked)
         {
            // During a drag, SplitterMoveUp is true when the top panel is now shorter than it was
            // when the drag began.
            if (m_cachedTopHeight > Panel1.Height)
            {
               SplitterMoveUp = true;
            }
            else
            {
               SplitterMoveUp = false;
            }
         }

         if (IsHeightGrowing)
         {
            // When the form grows and the bottom is not collapsed, fixing Panel1 sends the extra
            // height to the bottom.
            if ( !BottomChildControl.IsCollapsed && IsParentFormResizing )
            {
               FixedPanel = FixedPanel.Panel1;
            }
         }
         else
         {
            // When the form shrinks and the bottom panel is at or below its child's minimum,
            // fixing Panel2 takes further loss from the top. For example, Panel2 at 60 with a
            // minimum of 60 fixes Panel2.
            if ( IsParentFormResizing && !TopChildControl.IsCollapsed && 
               Panel2.Height <= BottomChildControl.MinimumHeight)
            {
               FixedPanel = FixedPanel.Panel2;
            }
            else if(IsParentFormResizing && !TopChildControl.IsCollapsed)
            {
               FixedPanel = FixedPanel.Panel1;
            }

            // During a parent's splitter drag, a top panel already at its minimum is held, and the
            // bottom absorbs the change.
            if ( Panel1.Height <= TopChildControl.MinimumHeight &&
               !BottomChildControl.IsCollapsed && IsParentControlResizing  )
            {
               FixedPanel = FixedPanel.Panel1;
            }
         }
         
         base.OnLayout(e);
      }

      /// <summary>
      /// Records the change since the last resize. For example, a buffer of 300 and a new Height of
      /// 340 give m_grownHeight 40, and the buffer becomes 340.
      /// </summary>
      protected override void OnResize(EventArgs e)
      {
         m_grownHeight = Height - m_bufferHeight;
         m_bufferHeight = Size.Height;
         base.OnResize(e);
      }

      public event EventHandler<HeightChangeEventArgs> MinimumHeightChanged;
      public event EventHandler<HeightChangeEventArgs> MinimumHeightChanging;
      public event EventHandler<CollapseEventArgs> Collapsed;

      /// <summary>
      /// The sum of both children's minimums plus the splitter, recursing through nested
      /// containers. It throws before the children are wired.
      /// </summary>
      public int MinimumHeight
      {
         get
         {
            return this.GetMinimumHeight(TopChildControl.MinimumHeight, BottomChildControl.MinimumHeight);
         }
      }

      [System.ComponentModel.Browsable(false)]
      public bool IsCollapsed
      {
         get
         {
            return (TopChildControl.IsCollapsed && BottomChildControl.IsCollapsed);
         }
      }

      [System.ComponentModel.Browsable(false)]
      public virtual bool IsExpandable
      {
         get
         {
            return (TopChildControl.IsExpandable && BottomChildControl.IsExpandable);
         }
      }

      [System.ComponentModel.Browsable(false)]
      public bool IsParentFormMinimized
      {
         get
         {
            // False when the container is not on a form.
            Form parentForm = FindForm();
            return (parentForm != null && FormWindowState.Minimized == parentForm.WindowState);
         }
      }

      /// <summary>
      /// Both children refresh their cached heights, which recurses through a nested bottom
      /// container.
      /// </summary>
      public void UpdateCachedExpandedHeight()
      {
         TopChildControl.UpdateCachedExpandedHeight();
         BottomChildControl.UpdateCachedExpandedHeight();
      }
   }
}
