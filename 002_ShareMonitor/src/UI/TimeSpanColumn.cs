/*
 * A grid column whose cells are TimeSpanCell: the constructor passes one in as the template. The
 * CellTemplate setter rejects any other cell type with InvalidCastException, while still accepting
 * null.
 */
using System;
using System.Windows.Forms;

namespace ShareMonitor.UI
{
    public class TimeSpanColumn : DataGridViewColumn
    {
        private TimeSpanCell cell = new TimeSpanCell();
        public TimeSpanColumn():base(new TimeSpanCell())
        {
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Ensure that the cell used for the template is a TimeSpanCell.
                if (value != null &&
                    !typeof(TimeSpanCell).IsAssignableFrom(value.GetType()))
                {
                    throw new InvalidCastException("This type doesn't belong to DataGridViewQuickTextBoxCell");
                }
                base.CellTemplate = value;
            }
        }
    }
}
