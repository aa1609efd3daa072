/*
 * A grid cell that paints its formatted value as text from Utility.GetTimeSpanString. It uses one
 * shared small font, its own background and selection colours, and the standard cell border.
 * TimeSpanColumn supplies it as the template cell.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ShareMonitor.UI
{
    public class TimeSpanCell : DataGridViewCell
    {
        private string m_timeSpan = string.Empty;
        /// <summary>
        /// Static, so every cell of this type shares one font instance.
        /// </summary>
        private static readonly Font m_font = new Font("Arial", 8.25f, GraphicsUnit.Point);
        public TimeSpanCell()
        {
        }
        /// <summary>
        /// The base creates the runtime type, so subclasses clone as themselves (a subclass needs
        /// a public parameterless constructor), and copies the cell's style, tag and value.
        /// </summary>
        public override object Clone()
        {
            TimeSpanCell cell = (TimeSpanCell)base.Clone();
            // The base clone does not know this field, so it is copied by hand.
            cell.m_timeSpan = m_timeSpan;
            return cell;
        }
        /// <summary>
        /// Declares TimeSpan as the formatted type; Paint shows text only when the value it
        /// receives is a TimeSpan.
        /// </summary>
        public override Type FormattedValueType
        {
            get
            {
                return typeof(TimeSpan);
            }
        }

        protected override void Paint(Graphics graphics,
            Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value,
            object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // Overrides the style's font for this paint, so the measuring and drawing below use
            // the shared font whatever the grid's settings are.
            cellStyle.Font = m_font;
            Brush backBrush; Brush foreBrush;
            if (Selected)
            {
                backBrush = new SolidBrush(cellStyle.SelectionBackColor);
                foreBrush= new SolidBrush(cellStyle.SelectionForeColor);
            }
            else
            {
                backBrush = new SolidBrush(cellStyle.BackColor);
                foreBrush = new SolidBrush(cellStyle.ForeColor);
            }
            // Fill first and border second, so the fill does not cover the border lines.
            graphics.FillRectangle(backBrush, cellBounds);

            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            
            // A cell without a TimeSpan, such as the new-row line, shows no text.
            string aString = formattedValue is TimeSpan ? Utility.GetTimeSpanString((TimeSpan)formattedValue) : string.Empty;
            // The measured height centres the text vertically. In a 22-pixel cell with 13-pixel
            // text, the text starts (22 - 13) / 2 + 1 = 5 pixels below the top, using integer
            // division.
            Size textSize = MeasureTextSize(graphics, aString, cellStyle.Font, TextFormatFlags.Default);

            StringFormat strFormat = new StringFormat();
            // Text too wide for the cell is cut at a word boundary and ends with an ellipsis.
            strFormat.Trimming = StringTrimming.EllipsisWord;
            graphics.DrawString(aString,cellStyle.Font,foreBrush,
                new Rectangle(new Point(cellBounds.X, cellBounds.Y+ (cellBounds.Height - textSize.Height) / 2 +1),new Size(cellBounds.Width, textSize.Height)),strFormat);

            strFormat.Dispose();
            foreBrush.Dispose();
            backBrush.Dispose();
        }
    }
}
