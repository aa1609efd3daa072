/*
 * Tab control that double-buffers its painting and raises DrawItem for visible tab headers from
 * its own OnPaint, before the base paint runs.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ShareMonitor.UI
{
   public class FlickerFreeTabControl : TabControl
   {
      public FlickerFreeTabControl()
      {
         // DoubleBuffer together with AllPaintingInWmPaint draws into an off-screen buffer and
         // skips the separate background erase, so repaints do not flash.
         SetStyle(ControlStyles.DoubleBuffer, true);
         SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      }

      protected override void OnPaint(PaintEventArgs e)
      {
         // Raises DrawItem for every tab header that meets the clip rectangle, always passing the
         // Selected state, before the base paint runs.
         for (int i = 0; i < TabCount; i++)
         {
            Rectangle bounds = GetTabRect(i);
            if (e.ClipRectangle.IntersectsWith(bounds))
            {
               // The control's own Font, ForeColor and BackColor are passed, so handlers receive
               // the same colours and font for every tab.
               OnDrawItem(new DrawItemEventArgs(e.Graphics, Font, bounds, i, DrawItemState.Selected, ForeColor, BackColor));
            }
         }  
         base.OnPaint(e);
      }

      private Rectangle GetTabBaseBounds()
      {
         int j = 0;
         switch (Alignment)
         {
            case TabAlignment.Left:
               return new Rectangle(j, 0, Width - j, Height);

            case TabAlignment.Top:
               return new Rectangle(0, j, Width, Height - j); 
            
            case TabAlignment.Right:
               return new Rectangle(0, 0, Width - j, Height);

            case TabAlignment.Bottom:
               return new Rectangle(0, 0, Width, Height - j);
               
            default:
               break;
         }
         return Rectangle.Empty;
      }
   }
}
