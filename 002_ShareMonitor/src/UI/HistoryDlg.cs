/*
 * Shows the sharing history of one SharingLink in a grid, filtered by a day range chosen in a
 * combo box, sorted by a chosen column, and exportable to a tab-separated text file. The
 * constructor copies the link, sets up the form and builds the rows. Update merges a new
 * CentralAccess into the link's AccessSet and rebuilds the grid. ReDraw is the only place rows are
 * built, and every rebuild reapplies the stored sort column and direction. ProgressColumn is a
 * column type that only accepts ProgressCell templates.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using ShareMonitor.Data;
using ShareMonitor.Files;
using ShareMonitor.Properties;


namespace ShareMonitor.UI
{
    public partial class HistoryDlg : Form
    {
        // column index
        private const int IndexUser = 0;
        /// <summary>
        /// These indices must follow the order of the grid's Columns.AddRange in
        /// InitializeComponent (user, requestedTo, numOfReloads, endStatus, timeLasted, startTime,
        /// finishTime), so IndexAction addresses the requestedTo column.
        /// </summary>
        private const int IndexAction = 1;
        private const int IndexNumOfReloads = 2;
        private const int IndexEndStatus = 3;
        private const int IndexTotalTime = 4;
        private const int IndexStartTime = 5;
        private const int IndexFinishTime = 6;

        /// <summary>
        /// Stays empty when no link is given; the title then shows only the base caption.
        /// </summary>
        private string m_centralFilePath = string.Empty;
        // fields
        private SharingLink m_currentLink;

        // the current sorted column index
        // initially, sort by start time
        private int m_sortedColumnIndex = IndexStartTime;
        // use descending by default
        private bool m_IsDescending = true;

        /// <summary>
        /// Get the current link id
        /// </summary>
        public long CurrentLinkID => m_currentLink.ID;

        /// <summary>
        /// A null link is accepted: the form still opens, but ReDraw returns before adding any
        /// rows.
        /// </summary>
        public HistoryDlg(SharingLink currentLink)
        {
            if (currentLink != null)
            {
                m_currentLink = currentLink;
                m_centralFilePath = m_currentLink.CentralFile;
            }

            InitializeComponent();

            // The 23-unit header height is converted for the current DPI, because header resizing
            // is disabled in the designer.
            dataGridViewHistory.ColumnHeadersHeight = (int)CommonSetting.ConvertToDpiLength(23f);

            StartPosition = FormStartPosition.WindowsDefaultLocation;
            TopMost = ShareOptions.General.IsOnTop;
            // The stored index is only used when it is in 0..4, the range of the combo's five
            // items; otherwise 2 is used. Setting SelectedIndex raises
            // comboBoxDay_SelectedIndexChanged, which runs ReDraw and stores the index back, so an
            // out-of-range setting is saved as 2.
            if (0 <= ShareOptions.General.IndexCFAHDlg && 4 >= ShareOptions.General.IndexCFAHDlg)
                comboBoxDay.SelectedIndex = ShareOptions.General.IndexCFAHDlg;
            else
                comboBoxDay.SelectedIndex = 2;

            // The caption joins the base text, a separator and the central file's name without its
            // extension, followed by ".RVT".
            if(currentLink != null)
                Text = Resources.CFAH + Resources.Blank + Resources.MidLineation + Resources.Blank + Path.GetFileNameWithoutExtension(m_centralFilePath) + ".RVT";
            else
                Text = Resources.CFAH;

            // sort arrow
            dataGridViewHistory.Columns[IndexStartTime].HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.Descending;

            // Builds the rows again with the default sort (start time, descending) that was set up
            // above.
            ReDraw();
        }

        /// <summary>
        /// Update the access set of the current link
        /// </summary>
        /// <param name="newCentralAccess"></param>
        public void Update(CentralAccess newCentralAccess)
        {
            // check duplicated CentralAccess: the same action of the same file
            // update the duplicated one with the latest start date and time
            for (int i = 0; i < m_currentLink.AccessSet.Count; i++)
            {
                // Stops at the first match, so at most one entry is replaced per call.
                CentralAccess ca = m_currentLink.AccessSet[i];
                // A match replaces the stored entry in place, and the grid is redrawn with it.
                if (newCentralAccess.Equals(ca))
                {
                    // The entry keeps its position in the list; only its content changes.
                    m_currentLink.AccessSet[i] = newCentralAccess;
                    ReDraw();
                    return;
                }
            }
            // add a new CentralAccess
            m_currentLink.AccessSet.Add(newCentralAccess);

            // refresh the history diagram
            ReDraw();
        }

        /// <summary>
        /// Redraw Diagrams
        /// </summary>
        private void ReDraw()
        {
            // clear
            dataGridViewHistory.Rows.Clear();
            // Removes any child controls the grid holds, in addition to the rows cleared above.
            dataGridViewHistory.Controls.Clear();

            // With no link there is nothing to show, so the grid stays empty.
            if (m_currentLink == null)
            {
                return;
            }

            // Only entries that pass every filter below become rows.
            foreach (CentralAccess access in m_currentLink.AccessSet)
            {
                // not show Open Local action
                if (CAAction.OpenLocal == access.Action)
                    continue;

                // not show InProgress status
                CAStatus status = access.Status;
                // Only finished entries are kept: Completed, Failed or Cancelled.
                if (CAStatus.Completed != status && CAStatus.Failed != status && CAStatus.Cancelled != status)
                    continue;

                // get day range
                DateTime startDate = access.StartDateTime;
                // The combo index is the number of days back from today. With index 2 on a Friday,
                // entries starting Wednesday through Friday are kept; index 0 keeps today only.
                DateTime finishSelectedDay = DateTime.Now.Date.AddDays(-comboBoxDay.SelectedIndex);
                if (startDate.Date.CompareTo(finishSelectedDay) < 0)
                    continue;

                // Entries dated after today are skipped as well.
                if (startDate.Date.CompareTo(DateTime.Now.Date) > 0)
                    continue;

                // Filtered out. Add the passed data items to a list, to be diplayed in history Dialog.
                string userName = access.UserName;
                int numOfReloads = access.ReloadNumber;

                // An end time of DateTime.MaxValue is replaced with the start time below, giving a
                // zero duration.
                DateTime endTime = access.EndDateTime;

                // get start/end time
                if (DateTime.MaxValue == endTime)
                    endTime = startDate;

                TimeSpan costTime = endTime.Subtract(startDate);
                // Drops the fractional seconds, so 1:02:03.750 is shown as 1:02:03.
                TimeSpan cellCostTime = new TimeSpan(costTime.Days, costTime.Hours, costTime.Minutes, costTime.Seconds);

                // Each row is inserted at the top and then filled at index 0; the final Sort
                // decides the order shown.
                dataGridViewHistory.Rows.Insert(0, 1);
                dataGridViewHistory[IndexUser, 0].Value = userName;
                dataGridViewHistory[IndexAction, 0].Value = Utility.GetActionDescription(access, true);
                dataGridViewHistory[IndexNumOfReloads, 0].Value = numOfReloads;
                dataGridViewHistory[IndexEndStatus, 0].Value = Utility.GetEndStatusDescription(access);

                // The cast relies on the column at IndexEndStatus giving EndStatusCell cells. It
                // passes the failure content, central file name and action to that cell.
                EndStatusCell endStatusCell = (EndStatusCell)dataGridViewHistory[IndexEndStatus, 0];
                endStatusCell.FailureContent = access.Content;
                endStatusCell.CentralFileName = m_currentLink.CentralFile;
                endStatusCell.Action = Utility.GetActionDescription(access, true);

                dataGridViewHistory[IndexStartTime, 0].Value = startDate;
                dataGridViewHistory[IndexFinishTime, 0].Value = endTime;
                dataGridViewHistory[IndexTotalTime, 0].Value = cellCostTime;
            }

            // sorted
            ListSortDirection direction    = (m_IsDescending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
            // Reapplies the column and direction kept by
            // dataGridViewHistory_ColumnHeaderMouseClick, so the chosen order survives each
            // rebuild.
            dataGridViewHistory.Sort(dataGridViewHistory.Columns[m_sortedColumnIndex], direction);
        }

        private void comboBoxDay_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds the rows for the new day range before the index is stored in the options.
            ReDraw();
            dataGridViewHistory.Refresh();
            ShareOptions.General.IndexCFAHDlg = comboBoxDay.SelectedIndex;
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            // Fields in each exported line are separated by tabs.
            const string tab = "\t";

            // rowCount
            int rowCount = dataGridViewHistory.Rows.Count;

            // ask for file name
            string fileName = string.Empty;
            using (SaveFileDialog saveDialog = new SaveFileDialog())
            {
                saveDialog.Title = Resources.StrExport;
                saveDialog.Filter = Resources.ExportFileFilter;
                // FilterIndex is one-based, so the second filter in ExportFileFilter is
                // preselected.
                saveDialog.FilterIndex = 2;
                saveDialog.RestoreDirectory = true;
                // set default path as ShareMonitorTool path
                saveDialog.InitialDirectory = ShareOptions.InstallPath;

                // Cancelling the dialog exits without writing anything.
                if (DialogResult.OK != saveDialog.ShowDialog())
                {
                    return;
                }
                fileName = saveDialog.FileName;
            }

            // write file
            if(false == fileName.Equals(string.Empty))
            {
                IOFile file = new IOFile(fileName);

                // get sorted column name
                string SortedByHeader = Resources.StartTime;
                // The name of the current sort column goes into the first line of the file;
                // Resources.StartTime stays when no case matches.
                switch (m_sortedColumnIndex)
                {
                    case IndexUser:
                        SortedByHeader = Resources.User;
                        break;
                    case IndexAction:
                        SortedByHeader = Resources.Action;
                        break;
                    case IndexNumOfReloads:
                        SortedByHeader = Resources.NumberOfReloads;
                        break;
                    case IndexEndStatus:
                        SortedByHeader = Resources.EndStatus;
                        break;
                    case IndexStartTime:
                        SortedByHeader = Resources.StartTime;
                        break;
                    case IndexFinishTime:
                        SortedByHeader = Resources.FinishTime;
                        break;
                    case IndexTotalTime:
                        SortedByHeader = Resources.TotalTime;
                        break;
                }

                // write to file ArrayList
                ArrayList fileArrayList = new ArrayList();

                // the first line: history for centralfile
                string firstTitle = Resources.HistoryForCentralFile + Resources.Colon + Resources.Blank +
                                                   Resources.SortedBy + Resources.Blank + SortedByHeader;
                // Line one names the sort column; line two holds the column titles.
                fileArrayList.Add(firstTitle);

                // title
                string titleLine = Resources.User + tab + Resources.Action + tab + Resources.NumberOfReloads + tab
                                   + Resources.EndStatus + tab + Resources.TotalTime + tab + Resources.StartTime + tab
                                   + Resources.FinishTime + tab;
                // The title line ends with a tab, but the data lines do not.
                fileArrayList.Add(titleLine);


                // write data
                for (int i = 0; i < rowCount; i++)
                {
                    // row data
                    string cellData = dataGridViewHistory[IndexUser, i].Value.ToString() + tab;
                    // Rows are written in the order the grid shows them, so the file follows the
                    // current sort.
                    cellData += dataGridViewHistory[IndexAction, i].Value.ToString() + tab;
                    cellData += dataGridViewHistory[IndexNumOfReloads, i].Value.ToString() + tab;
                    cellData += dataGridViewHistory[IndexEndStatus, i].Value.ToString() + tab;
                    // These casts rely on ReDraw always storing a TimeSpan and two DateTime values
                    // in these cells.
                    TimeSpan totalTime = (TimeSpan)dataGridViewHistory[IndexTotalTime, i].Value;
                    cellData += Utility.GetTimeSpanString(totalTime) + tab;
                    DateTime startTime = (DateTime)dataGridViewHistory[IndexStartTime, i].Value;
                    cellData += Utility.GetDateTimeString(startTime) + tab;
                    DateTime finishTime = (DateTime)dataGridViewHistory[IndexFinishTime, i].Value;
                    cellData += Utility.GetDateTimeString(finishTime);

                    fileArrayList.Add(cellData);
                }
                // The whole list is written at once, after all rows have been read.
                file.WriteFile(fileArrayList, false);
            }
        }
        
        /// <summary>
        /// Sorted
        /// </summary>
        private void dataGridViewHistory_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // check clicked column whether new or not
            if (e.ColumnIndex != m_sortedColumnIndex)
            {
                // restore old column
                dataGridViewHistory.Columns[m_sortedColumnIndex].SortMode = DataGridViewColumnSortMode.NotSortable;
                // set new column index as sorted index
                m_sortedColumnIndex = e.ColumnIndex;
                // Only the newly chosen column is left Automatic; the previous one is set to
                // NotSortable.
                dataGridViewHistory.Columns[m_sortedColumnIndex].SortMode = DataGridViewColumnSortMode.Automatic;
                dataGridViewHistory.Columns[m_sortedColumnIndex].HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.Descending;

                // A newly chosen column always starts out descending.
                dataGridViewHistory.Sort(dataGridViewHistory.Columns[m_sortedColumnIndex], ListSortDirection.Descending);
                // A click on the column that is already sorted only flips this flag, which ReDraw
                // reads on the next rebuild.
                m_IsDescending = true;    // use decreasing by default
            }
            else
            {
                // check sort mode
                m_IsDescending = !m_IsDescending;
            }
        }

    }




    /// <summary>
    /// Progress Column Class
    /// </summary>
    public class ProgressColumn : DataGridViewColumn
    {
        ProgressCell cell = new ProgressCell();
        /// <summary>
        /// The base constructor gets a ProgressCell as the column's cell template.
        /// </summary>
        public ProgressColumn()
            : base(new ProgressCell())
        {

        }
        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            // The setter accepts null, or a template that is a ProgressCell or derives from it.
            // Any other type throws.
            set
            {
                //Ensure that the cell used for the template is a ProgressCell. 
                if (value != null && !typeof(ProgressCell).IsAssignableFrom(value.GetType()))
                    throw new InvalidCastException("This type doesn't belong to DataGridViewQuickTextBoxCell");
                base.CellTemplate = value;
            }
        }
    }


}
