/*
 * A details-view ListView that sorts by a clicked column, shows the sort arrow in the native
 * header on Windows, keeps a multi-selection inside one group and auto-sizes columns. Sorting
 * flows through one path: a column click, a change to SortColumn or a call to InitialSort reaches
 * UpdateSort. UpdateSort builds a comparer from the column's Tag text and the current Sorting,
 * installs it as ListViewItemSorter, then redraws the header arrows. The sort column index in
 * m_iSortColumn is the state shared by all of these.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;

namespace EncoreControls
{
    public class EncoreListView : ListView
    {
        /// <summary>
        /// Win32 list-view and header message codes are offsets from a base, so LVM_GETHEADER is
        /// 0x1000 + 31 = 0x101F and HDM_GETITEM is 0x1200 + 11 = 0x120B.
        /// </summary>
        public const int LVM_FIRST = 0x1000;
        public const int LVM_GETHEADER = LVM_FIRST + 31;
        public const int HDM_FIRST = 0x1200;
        public const int HDM_GETITEM = HDM_FIRST + 11;
        public const int HDM_SETITEM = HDM_FIRST + 12;

        /// <summary>
        /// This overload passes plain pointers and is used to fetch the header control's handle.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam
           , IntPtr lParam);

        /// <summary>
        /// This overload passes HDITEM by reference, so the header can fill it on a get and read it
        /// on a set.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam
           , ref HDITEM lParam);

        /// <summary>
        /// Managed mirror of the native header item; fields are laid out in the native order, and
        /// only mask and fmt are used here.
        /// </summary>
        public struct HDITEM
        {
            [Flags]
            public enum Mask
            {
                /// <summary>
                /// Tells the header that only fmt is to be read or written.
                /// </summary>
                Format = 0x4,
            }

            [Flags]
            public enum Format
            {
                /// <summary>
                /// Format bits that draw a down or up arrow in a column header.
                /// </summary>
                SortDown = 0x200,
                SortUp = 0x400,
            }

            public Mask mask;
            public int cxy;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszText;
            public IntPtr hbm;
            public int cchTextMax;
            public Format fmt;
            public IntPtr lParam;
            public int iImage;
            public int iOrder;
            public uint type;
            public IntPtr pvFilter;
            public uint state;
        }

        /// <summary>
        /// Walks every column, reads its header format, puts the arrow matching Sorting on the sort
        /// column and clears both arrows on the rest; a zero result from either header message is
        /// raised as a Win32Exception.
        /// </summary>
        private void SetSortIcon()
        {
            // The header messages are native Windows ones; elsewhere (Mono) they fail, so the
            // arrows are left out there.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return;
            }

            // It is also called from OnCreateControl, so the arrows are set once the window
            // exists.
            var headerPtr = SendMessage(this.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);

            for (int columnNumber = 0; columnNumber <= this.Columns.Count - 1; columnNumber++)
            {
                var columnPtr = new IntPtr(columnNumber);
                var item = new HDITEM();
                item.mask = HDITEM.Mask.Format;
                // Reading fmt first and writing it back keeps the column's other format bits, such
                // as alignment, unchanged.
                if (SendMessage(headerPtr, HDM_GETITEM, columnPtr, ref item) == IntPtr.Zero)
                {
                    throw new Win32Exception();
                }

                // With Sorting set to None, this branch is never taken and no column shows an
                // arrow.
                if (Sorting != SortOrder.None && columnNumber == m_iSortColumn)
                {
                    switch (this.Sorting)
                    {
                        case SortOrder.Ascending:
                            item.fmt &= ~HDITEM.Format.SortDown;
                            item.fmt |= HDITEM.Format.SortUp;
                            break;
                        case SortOrder.Descending:
                            item.fmt &= ~HDITEM.Format.SortUp;
                            item.fmt |= HDITEM.Format.SortDown;
                            break;
                    }
                }
                else
                {
                    // Clears both bits, so a column that was sorted before loses its arrow.
                    item.fmt &= ~HDITEM.Format.SortDown & ~HDITEM.Format.SortUp;
                }

                if (SendMessage(headerPtr, HDM_SETITEM, columnPtr, ref item) == IntPtr.Zero)
                {
                    throw new Win32Exception();
                }
            }
        }

        /// <summary>
        /// Index into Columns, 0 by default; UpdateSort indexes Columns with it, so it must name an
        /// existing column whenever a sort runs.
        /// </summary>
        int m_iSortColumn;
        public int SortColumn
        {
            get
            {
                return m_iSortColumn;
            }

            set
            {
                // Assigning the current value does nothing, so the default column 0 is only
                // applied through InitialSort or a click.
                if (m_iSortColumn != value)
                {
                    m_iSortColumn = value;
                    UpdateSort();
                }
            }
        }

        public EncoreListView()
        {
            InitializeComponent();

            // Double buffering with all painting in WM_PAINT reduces flicker while items are
            // re-sorted.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Needed for OnNotifyMessage below to be called at all.
            this.SetStyle(ControlStyles.EnableNotifyMessage, true);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            SetSortIcon();
        }

        protected override void OnNotifyMessage(Message m)
        {
            //Filter out the WM_ERASEBKGND message
            if (m.Msg != 0x14)
            {
                base.OnNotifyMessage(m);
            }
        }

        /// <summary>
        /// Widths recorded on the first ResizeColumns call; they act as a lower bound on later
        /// resizes.
        /// </summary>
        private Dictionary<ColumnHeader, int> m_DefaultWidths = new Dictionary<ColumnHeader, int>();

        /// <summary>
        /// Clicking the sort column again toggles the order: Ascending becomes Descending, and
        /// Descending or None becomes Ascending. Clicking any other column starts at Ascending.
        /// </summary>
        private void EncoreListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (m_iSortColumn == e.Column)
            {
                if (Sorting == SortOrder.Ascending)
                {
                    Sorting = SortOrder.Descending;
                }
                else
                {
                    Sorting = SortOrder.Ascending;
                }
            }
            else
            {
                Sorting = SortOrder.Ascending;
            }

            // The field is set directly instead of through SortColumn, so UpdateSort runs exactly
            // once even when the same column was clicked and the setter would skip it.
            m_iSortColumn = e.Column;
            UpdateSort();
        }

        /// <summary>
        /// Applies the current column and order on demand, for the case where SortColumn was never
        /// changed from its value.
        /// </summary>
        public void InitialSort()
        {
            UpdateSort();
        }

        private void UpdateSort()
        {
            ColumnHeader ch = Columns[m_iSortColumn];

            // The Tag text picks the comparison: "DateTime", "int" or "double" compare the subitem
            // Tags, and anything else, including no Tag, compares the text.
            string tag = string.Empty;
            if (ch.Tag != null)
            {
                tag = ch.Tag.ToString();
            }

            // Assigning a new sorter makes the ListView re-sort its items with it.
            ListViewItemSorter = new EncoreListViewSorter(tag, m_iSortColumn, Sorting);
            SetSortIcon();
        }

        /// <summary>
        /// Tag of the item when exactly one is selected; null when none or several are selected.
        /// </summary>
        public object SelectedItemTag
        {
            get
            {
                object objRetVal = null;
                if (SelectedItems.Count == 1)
                {
                    ListViewItem lvi = SelectedItems[0];

                    if (lvi != null)
                    {
                        objRetVal = lvi.Tag;
                    }
                }

                return objRetVal;
            }
        }

        /// <summary>
        /// Fits each column to its content, then widens it back to its recorded width if the
        /// content is narrower. For example, with a recorded width of 100, content of 60 gives 100
        /// and content of 150 gives 150. Columns added after the first call have no record and keep
        /// the fitted width.
        /// </summary>
        public void ResizeColumns()
        {
            if (m_DefaultWidths.Count == 0)
            {
                foreach (ColumnHeader ch in Columns)
                {
                    m_DefaultWidths.Add(ch, ch.Width);
                }
            }

            foreach (ColumnHeader ch in Columns)
            {
                ch.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);

                if (m_DefaultWidths.ContainsKey(ch))
                {
                    if (ch.Width < m_DefaultWidths[ch])
                    {
                        ch.Width = m_DefaultWidths[ch];
                    }
                }
            }
        }

        /// <summary>
        /// Descending order is produced in every comparison by swapping the two operands, not by
        /// negating the result.
        /// </summary>
        class EncoreListViewSorter : System.Collections.IComparer
        {
            private int m_iColumn = 0;
            private string m_strColumnType = string.Empty;
            private SortOrder m_soSorting = SortOrder.Ascending;

            public EncoreListViewSorter(string strColumnType, int iColumn, SortOrder soSorting)
            {
                m_strColumnType = strColumnType;
                m_iColumn = iColumn;
                m_soSorting = soSorting;
            }

            public int Compare(object x, object y)
            {
                int iRetVal = 0;

                // The match is exact and case-sensitive, so a Tag of "Int" falls through to the
                // text comparison.
                if (m_strColumnType == "DateTime")
                {
                    iRetVal = CompareDateTime(x, y);
                }
                else if (m_strColumnType == "int")
                {
                    iRetVal = CompareInt(x, y);
                }
                else if (m_strColumnType == "double")
                {
                    iRetVal = CompareDouble(x, y);
                }
                else
                {
                    // Text comparison uses string.Compare, which is culture-sensitive and
                    // case-sensitive.
                    string strX = ((ListViewItem)x).SubItems[m_iColumn].Text;
                    string strY = ((ListViewItem)y).SubItems[m_iColumn].Text;

                    if (m_soSorting == SortOrder.Ascending)
                    {
                        iRetVal = string.Compare(strX, strY);
                    }
                    else
                    {
                        iRetVal = string.Compare(strY, strX);
                    }
                }

                return iRetVal;
            }

            private int CompareInt(object x, object y)
            {
                int iRetVal = 0;

                // The numeric and date comparisons unbox the subitem Tag, so the Tag must hold a
                // value of exactly that type or the cast throws.
                int iX = (int)((ListViewItem)x).SubItems[m_iColumn].Tag;
                int iY = (int)((ListViewItem)y).SubItems[m_iColumn].Tag;

                if (m_soSorting == SortOrder.Ascending)
                {
                    iRetVal = iX - iY;
                }
                else
                {
                    iRetVal = iY - iX;
                }

                return iRetVal;
            }

            private int CompareDouble(object x, object y)
            {
                int iRetVal = 0;

                double dblComp = 0.0;

                double dblX = (double)((ListViewItem)x).SubItems[m_iColumn].Tag;
                double dblY = (double)((ListViewItem)y).SubItems[m_iColumn].Tag;

                if (m_soSorting == SortOrder.Ascending)
                {
                    dblComp = dblX - dblY;
                }
                else
                {
                    dblComp = dblY - dblX;
                }

                // The difference is reduced to its sign. For example, 2.5 - 3.0 = -0.5 gives -1,
                // and a NaN difference gives 0.
                if (dblComp > 0.0)
                {
                    iRetVal = 1;
                }
                else if (dblComp < 0.0)
                {
                    iRetVal = -1;
                }

                return iRetVal;
            }

            private int CompareDateTime(object x, object y)
            {
                int iRetVal = 0;

                DateTime dtX = (DateTime)((ListViewItem)x).SubItems[m_iColumn].Tag;
                DateTime dtY = (DateTime)((ListViewItem)y).SubItems[m_iColumn].Tag;

                if (m_soSorting == SortOrder.Ascending)
                {
                    iRetVal = DateTime.Compare(dtX, dtY);
                }
                else
                {
                    iRetVal = DateTime.Compare(dtY, dtX);
                }

                return iRetVal;
            }
        }

        /// <summary>
        /// Only acts when MultiSelect is on, which the designer code turns off by default. A single
        /// selection records its group. When several items are selected, any item outside the
        /// recorded group is deselected.
        /// </summary>
        private void EncoreListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (MultiSelect)
            {
                if (SelectedItems.Count > 1)
                {
                    for (int iIndex = 0; iIndex < SelectedItems.Count; ++iIndex)
                    {
                        ListViewItem lvi = SelectedItems[iIndex];

                        if (lvi.Group != m_SelectedGroup)
                        {
                            lvi.Selected = false;
                        }
                        Application.DoEvents();
                    }
                }
                else if (SelectedItems.Count == 1)
                {
                    // This group is the one that later multi-selections are confined to.
                    m_SelectedGroup = SelectedItems[0].Group;
                }
            }
        }

        ListViewGroup m_SelectedGroup;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer defaults: full-row selection, details view, single selection, and the click and
        /// selection handlers wired up.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // EncoreListView
            // 
            this.FullRowSelect = true;
            this.HideSelection = false;
            this.MultiSelect = false;
            this.View = System.Windows.Forms.View.Details;
            this.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.EncoreListView_ColumnClick);
            this.SelectedIndexChanged += new System.EventHandler(this.EncoreListView_SelectedIndexChanged);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
