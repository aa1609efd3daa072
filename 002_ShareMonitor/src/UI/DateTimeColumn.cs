/*
 * A grid column built on DateTimeCell: the constructor supplies one as the cell template.
 */
using System;
using System.Windows.Forms;

namespace ShareMonitor.UI
{
   public class DateTimeColumn : System.Windows.Forms.DataGridViewColumn
   {
      DateTimeCell cell = new DateTimeCell();

      public DateTimeColumn()
         : base(new DateTimeCell())
      { }
      public override System.Windows.Forms.DataGridViewCell CellTemplate
      {
         get
         {
            return base.CellTemplate;
         }
         set
         {
            // Null is accepted. Any other template must be a DateTimeCell or a subclass, or the
            // setter throws.
            if ((value != null) && !(typeof(DateTimeCell).IsAssignableFrom(value.GetType())))
            {

               throw new InvalidCastException("This type doesn't belong to DataGridViewQuickTextBoxCell");
            }
            base.CellTemplate = value;
         }
      }
   }
}
