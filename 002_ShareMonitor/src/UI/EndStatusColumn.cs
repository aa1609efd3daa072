/*
 * Grid column whose cells are EndStatusCell instances. The constructor supplies one as the
 * template, and the CellTemplate setter throws InvalidCastException for any non-null template that
 * is not an EndStatusCell or a subclass of it.
 */
using System;
using System.Windows.Forms;

namespace ShareMonitor.UI
{
   public class EndStatusColumn : DataGridViewColumn
   {
      private EndStatusCell cell = new EndStatusCell();

      public EndStatusColumn()
         : base(new EndStatusCell()) {}

      public override DataGridViewCell CellTemplate
      {
         get
         {
            return base.CellTemplate;
         }
         set
         {
            if ((value != null) && !(typeof(EndStatusCell).IsAssignableFrom(value.GetType())))
            {
               throw new InvalidCastException("This type doesn't belong to DataGridViewQuickTextBoxCell");
            }
            base.CellTemplate = value;
         }
      }
   }
}
