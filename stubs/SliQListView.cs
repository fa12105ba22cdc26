// Stand-in for the SliQListView list control that SimpleDataListView hosts (the outside control
// is not to be had): rows of items with sub-items under columns, selection, check boxes, a
// painted grid, Click with the clicked row and ItemChanged on selection. Only the members that
// SimpleDataListView and its designer use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SliQListView
{
    public enum GLControlStyles { NORMAL, SUPERFLAT }
    public enum GLGridLines { NONE, ALWAYS, IF_NEEDED }
    public enum GLGridLineStyles { LSSOLID, LSDASH }
    public enum GLGridTypes { NORMAL, COLORED }
    public enum SortTypes { NONE, MESSAGE }
    public enum ChangedTypes { ItemSelected, ItemChecked }

    /// <summary>SubItemIndex is the clicked row, -1 when no row was hit.</summary>
    public sealed class ClickEventArgs : EventArgs
    {
        public ClickEventArgs(int SubItemIndex) { this.SubItemIndex = SubItemIndex; }
        public int SubItemIndex { get; private set; }
    }

    public sealed class ChangedEventArgs : EventArgs
    {
        public ChangedEventArgs(ChangedTypes Type, GLItem Item) { this.Type = Type; this.Item = Item; }
        public ChangedTypes Type { get; private set; }
        public GLItem Item { get; private set; }
    }

    public delegate void ChangedEventHandler(object sender, ChangedEventArgs e);

    public sealed class GLColumn
    {
        public enum T_SORT_COMPARE_KIND { TEXT, NUMBER, DATE }
        public GLColumn(string Text) { this.Text = Text; Width = 100; }
        public string Text { get; set; }
        public int Width { get; set; }
        public bool SubItemCheckBoxes { get; set; }
        public T_SORT_COMPARE_KIND SortCompareKind { get; set; }
    }

    public sealed class GLSubItem
    {
        public GLSubItem() { Text = ""; BackColor = Color.Empty; }
        public string Text { get; set; }
        public Color BackColor { get; set; }
        public bool Checked { get; set; }
    }

    /// <summary>The cells of a row; reading a cell past the end adds empty ones up to it.</summary>
    public sealed class GLSubItemCollection : IEnumerable
    {
        private List<GLSubItem> m_Items = new List<GLSubItem>();
        public int Count { get { return m_Items.Count; } }
        public GLSubItem this[int Index]
        {
            get
            {
                while (m_Items.Count <= Index)
                {
                    m_Items.Add(new GLSubItem());
                }
                return m_Items[Index];
            }
        }
        public void AddRange(ICollection SubItems)
        {
            foreach (GLSubItem SubItem in SubItems)
            {
                m_Items.Add(SubItem);
            }
        }
        public IEnumerator GetEnumerator() { return m_Items.GetEnumerator(); }
    }

    /// <summary>A row: Text is its first cell.</summary>
    public sealed class GLItem
    {
        private bool m_Selected;
        internal SLList List;
        public GLItem() { SubItems = new GLSubItemCollection(); }
        public GLSubItemCollection SubItems { get; private set; }
        public object Tag { get; set; }
        public string Text { get { return SubItems[0].Text; } set { SubItems[0].Text = value; } }
        public bool Selected
        {
            get { return m_Selected; }
            set
            {
                if (m_Selected == value) { return; }
                m_Selected = value;
                if (List != null) { List.OnItemChanged(new ChangedEventArgs(ChangedTypes.ItemSelected, this)); }
            }
        }
    }

    public sealed class GLItemCollection : IEnumerable
    {
        private List<GLItem> m_Items = new List<GLItem>();
        private SLList m_List;
        internal GLItemCollection(SLList List) { m_List = List; }
        public int Count { get { return m_Items.Count; } }
        public GLItem this[int Index] { get { return m_Items[Index]; } }
        public int Add(GLItem Item)
        {
            Item.List = m_List;
            m_Items.Add(Item);
            m_List.Invalidate();
            return m_Items.Count - 1;
        }
        public void AddRange(ICollection Items)
        {
            foreach (GLItem Item in Items)
            {
                Add(Item);
            }
        }
        public void Clear()
        {
            m_Items.Clear();
            m_List.Invalidate();
        }
        public IEnumerator GetEnumerator() { return m_Items.GetEnumerator(); }
    }

    public sealed class SLList : Control
    {
        public delegate void ClickedEventHandler(object sender, ClickEventArgs e);
        /// <summary>A row was clicked; hides Control.Click.</summary>
        public new event ClickedEventHandler Click;
        public event ChangedEventHandler ItemChanged;

        private int m_UpdateDepth;
        private int m_TopRow;
        private const int CheckBoxSize = 13;

        public SLList()
        {
            Items = new GLItemCollection(this);
            Columns = new List<GLColumn>();
            HeaderHeight = 22;
            ItemHeight = 18;
            MultiSelect = true;
            SelectedItemBackColor = SystemColors.Highlight;
            SelectedTextColor = SystemColors.HighlightText;
            GridLineColor = Color.LightGray;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public GLItemCollection Items { get; private set; }
        public List<GLColumn> Columns { get; private set; }
        public bool MultiSelect { get; set; }
        public bool FullRowSelect { get; set; }
        public int HeaderHeight { get; set; }
        public int ItemHeight { get; set; }
        public Color GridLineColor { get; set; }
        public GLGridLines GridLines { get; set; }
        public Color SelectedItemBackColor { get; set; }
        public Color SelectedTextColor { get; set; }
        public Color AlternateBackground { get; set; }
        public bool AlternatingColors { get; set; }
        public bool AllowColumnReorder { get; set; }
        public bool AutoHeight { get; set; }
        public bool BackgroundStretchToFit { get; set; }
        public GLControlStyles ControlStyle { get; set; }
        public GLGridLineStyles GridLineStyle { get; set; }
        public GLGridTypes GridStyle { get; set; }
        public bool HorizontalScrollbar { get; set; }
        public bool HeaderWordWrap { get; set; }
        public bool HotColumnTracking { get; set; }
        public bool HotItemTracking { get; set; }
        public Color HotTrackingColor { get; set; }
        public bool HoverEvents { get; set; }
        public int HoverTime { get; set; }
        public ImageList ImageList { get; set; }
        public bool ItemWordWrap { get; set; }
        public bool PartialCellSelections { get; set; }
        public Color SelectedItemBorderColor { get; set; }
        public bool ShowItemToolTips { get; set; }
        public bool ShowSelectedItemBorder { get; set; }
        public SortTypes SortType { get; set; }

        public void BeginUpdate() { m_UpdateDepth++; }
        public void EndUpdate()
        {
            if (m_UpdateDepth > 0) { m_UpdateDepth--; }
            Invalidate();
        }

        /// <summary>The selected rows' indices (ints), in row order.</summary>
        public ArrayList SelectedIndices
        {
            get
            {
                ArrayList Indices = new ArrayList();
                for (int Index = 0; Index < Items.Count; Index++)
                {
                    if (Items[Index].Selected)
                    {
                        Indices.Add(Index);
                    }
                }
                return Indices;
            }
        }

        public ArrayList SelectedItems
        {
            get
            {
                ArrayList Selected = new ArrayList();
                foreach (GLItem Item in Items)
                {
                    if (Item.Selected)
                    {
                        Selected.Add(Item);
                    }
                }
                return Selected;
            }
        }

        public void UnselectAll()
        {
            foreach (GLItem Item in Items)
            {
                Item.Selected = false;
            }
        }

        /// <summary>Scrolls so that the row at Index is in view.</summary>
        public void EnsureVisible(int Index)
        {
            int Rows = Math.Max(1, (Height - HeaderHeight) / ItemHeight);
            if (Index < m_TopRow) { m_TopRow = Index; }
            else if (Index >= m_TopRow + Rows) { m_TopRow = Index - Rows + 1; }
            Invalidate();
        }

        internal void OnItemChanged(ChangedEventArgs e)
        {
            Invalidate();
            if (ItemChanged != null) { ItemChanged(this, e); }
        }

        /// <summary>
        /// A click on a row selects it (alone unless MultiSelect and Control are held), toggles the
        /// check box it hits, then raises Click with the row, or -1 off the rows.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int Row = (e.Y < HeaderHeight) ? -1 : m_TopRow + (e.Y - HeaderHeight) / ItemHeight;
            if (Row >= Items.Count) { Row = -1; }
            if (Row >= 0)
            {
                GLItem Item = Items[Row];
                if (!MultiSelect || (ModifierKeys & Keys.Control) == 0)
                {
                    foreach (GLItem Other in Items)
                    {
                        if (Other != Item)
                        {
                            Other.Selected = false;
                        }
                    }
                }
                Item.Selected = true;
                int Left = 0;
                for (int Column = 0; Column < Columns.Count; Column++)
                {
                    if (Columns[Column].SubItemCheckBoxes && e.X >= Left && e.X < Left + CheckBoxSize + 4)
                    {
                        Item.SubItems[Column].Checked = !Item.SubItems[Column].Checked;
                        OnItemChanged(new ChangedEventArgs(ChangedTypes.ItemChecked, Item));
                    }
                    Left += Columns[Column].Width;
                }
            }
            if (Click != null) { Click(this, new ClickEventArgs(Row)); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics G = e.Graphics;
            G.Clear(BackColor);
            if (m_UpdateDepth > 0) { return; }
            using (Pen GridPen = new Pen(GridLineColor))
            {
                int Left = 0;
                foreach (GLColumn Column in Columns)
                {
                    Rectangle Header = new Rectangle(Left, 0, Column.Width, HeaderHeight);
                    G.FillRectangle(SystemBrushes.Control, Header);
                    G.DrawRectangle(SystemPens.ControlDark, Header);
                    TextRenderer.DrawText(G, Column.Text, Font, Header, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    Left += Column.Width;
                }
                for (int Row = m_TopRow; Row < Items.Count; Row++)
                {
                    int Top = HeaderHeight + (Row - m_TopRow) * ItemHeight;
                    if (Top > Height) { break; }
                    GLItem Item = Items[Row];
                    Left = 0;
                    for (int Column = 0; Column < Math.Max(1, Columns.Count); Column++)
                    {
                        int Width = (Columns.Count == 0) ? ClientSize.Width : Columns[Column].Width;
                        Rectangle Cell = new Rectangle(Left, Top, Width, ItemHeight);
                        GLSubItem SubItem = Item.SubItems[Column];
                        Color Back = Item.Selected ? SelectedItemBackColor
                            : (SubItem.BackColor != Color.Empty) ? SubItem.BackColor
                            : (AlternatingColors && Row % 2 == 1) ? AlternateBackground : BackColor;
                        using (Brush B = new SolidBrush(Back)) { G.FillRectangle(B, Cell); }
                        Rectangle TextCell = Cell;
                        if (Columns.Count > 0 && Columns[Column].SubItemCheckBoxes)
                        {
                            ControlPaint.DrawCheckBox(G, Left + 2, Top + (ItemHeight - CheckBoxSize) / 2, CheckBoxSize, CheckBoxSize,
                                SubItem.Checked ? ButtonState.Checked : ButtonState.Normal);
                            TextCell.X += CheckBoxSize + 4;
                            TextCell.Width -= CheckBoxSize + 4;
                        }
                        TextRenderer.DrawText(G, SubItem.Text, Font, TextCell, Item.Selected ? SelectedTextColor : ForeColor,
                            TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                        if (GridLines != GLGridLines.NONE) { G.DrawRectangle(GridPen, Cell); }
                        Left += Width;
                    }
                }
            }
        }
    }
}
