/*
 * Wraps one SLList grid as a user control that shows rows of text, each tied to a caller object
 * through its Tag, with optional checkbox and colored cells. Callers define columns with
 * AddColumns and then add rows. Checkbox rows are built in the mList buffer between BeginUpdate
 * and EndUpdate, while plain rows go straight into the grid. EndUpdate flushes the buffer and
 * applies the column widths that MaxColumnString grows for each added string. Grid clicks, double
 * clicks and item selections become RowClickedEvent, RowDoubleClickedEvent and
 * ObjectSelectionChanged, and SelectionState reports changes in the selected count when Clear or
 * ClearRows runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using System.Windows.Forms;
using SliQListView;

namespace TorbeTor
{
    public sealed partial class SimpleDataListView : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Subscribers get a bucket of the selected count, computed in UpdateSelectionState.
        /// </summary>
        public delegate void SelectionStateHandler(T_SELECTION_STATE State);
        /// <summary>
        /// Raised from OnItemChangedEvent with the row's Tag, its selected flag and the check state
        /// of the first column that has checkboxes.
        /// </summary>
        public delegate void ObjectSelectionChangedHandler(object Obj, bool Selected, bool Checked);

        public enum T_SELECTION_STATE
        {
            NO_SELECTED_ITEMS,
            ONE_SELECTED_ITEM,
            MANY_SELECTED_ITEMS
        }

        /// <summary>
        /// Holds the selected count seen at the last UpdateSelectionState call, which compares the
        /// new count against it to decide whether SelectionState fires.
        /// </summary>
        public int mSelectedCount = 0;

        public event SelectionStateHandler SelectionState;
        public event ObjectSelectionChangedHandler ObjectSelectionChanged;
        /// <summary>
        /// Row is a row index; SelectionChanged passes -1 and a null Tag when the click hits no
        /// row.
        /// </summary>
        public delegate void RowClicked(object sender, int Row, object Tag);
        public event RowClicked RowClickedEvent;
        public delegate void RowDoubleClicked(object sender, int Row, object Tag);
        public event RowDoubleClicked RowDoubleClickedEvent;
        /// <summary>
        /// Holds the last string recorded per column by MaxColumnString; only indexes 0 to 18 are
        /// read or reset, so strings in columns from 19 on are measured every time.
        /// </summary>
        private string[] mMaxColumnStrings = new string[20];
        /// <summary>
        /// When true, the SelectedIndex setter and DoubleClicked stop raising their events;
        /// SelectionChanged, UpdateSelectionState and OnItemChangedEvent do not read it.
        /// </summary>
        private bool mBlockEvents = false;

        // Internal variables
        private System.Collections.ArrayList mList = new System.Collections.ArrayList();
        /// <summary>
        /// Scratch list for one row's sub-items in the checkbox AddRow, emptied after each row; the
        /// mList declared above buffers whole checkbox rows until EndUpdate.
        /// </summary>
        private System.Collections.ArrayList mSubList = new System.Collections.ArrayList();
        /// <summary>
        /// Row index from the last grid click, or -1 after a click on no row; DoubleClicked reads
        /// it.
        /// </summary>
        private int mRowClickedIndex = -1;
        /// <summary>
        /// Pixel width per column, created by AddColumns and grown by MaxColumnString; it is null
        /// until AddColumns runs, so AddColumns must come before any AddRow or UpdateRow.
        /// </summary>
        private int[] mColumnWidths;

        public SimpleDataListView()
        {
            InitializeComponent();
            mListControl.FullRowSelect = true;
        }

        public bool AllowMultiSelect
        {
            get { return mListControl.MultiSelect; }
            set { mListControl.MultiSelect = value; }
        }
        public bool BlockEvents
        {
            get { return mBlockEvents; }
            set { mBlockEvents = value; }
        }
        public void SelectAll()
        {
            // InitializeComponent never attaches SelectionChanged; this remove-then-add pair, like
            // the ones in DeselectAll, Clear and ClearRows, detaches it for the loop and leaves
            // exactly one subscription afterwards.
            mListControl.Click -= new SLList.ClickedEventHandler(SelectionChanged);
            {
                SliQListView.GLItem Item;
                foreach (GLItem currentItem in mListControl.Items)
                {
                    Item = (SliQListView.GLItem)currentItem;
                    Item.Selected = true;
                }
            }
            mListControl.Click += new SLList.ClickedEventHandler(SelectionChanged);
        }
        public void DeselectAll()
        {
            mListControl.Click -= new SLList.ClickedEventHandler(SelectionChanged);
            {
                SliQListView.GLItem Item;
                foreach (GLItem currentItem in mListControl.Items)
                {
                    Item = (SliQListView.GLItem)currentItem;
                    Item.Selected = false;
                }
            }
            mListControl.Click += new SLList.ClickedEventHandler(SelectionChanged);
        }
        /// <summary>
        /// Removes rows and columns but keeps mColumnWidths until the next AddColumns replaces it;
        /// UpdateSelectionState then compares the new selected count with the stored one and may
        /// raise SelectionState.
        /// </summary>
        public void Clear()
        {
            ClearMaxColumnStrings();
            mListControl.Click -= new SLList.ClickedEventHandler(SelectionChanged);
            mListControl.ItemChanged -= new ChangedEventHandler(this.OnItemChangedEvent);
            mListControl.Items.Clear();
            mListControl.Columns.Clear();
            mListControl.Click += new SLList.ClickedEventHandler(SelectionChanged);
            mListControl.ItemChanged += new ChangedEventHandler(this.OnItemChangedEvent);
            UpdateSelectionState();
        }

        private void ClearMaxColumnStrings()
        {
            // Stops one short of the end, matching the bound in MaxColumnString, so only entries 0
            // to 18 become empty strings.
            for (int Col = 0; Col < mMaxColumnStrings.Length - 1; Col++)
            {
                mMaxColumnStrings[Col] = "";
            }
        }
        /// <summary>
        /// Like Clear but keeps the columns and their widths, and repaints the emptied grid.
        /// </summary>
        public void ClearRows()
        {
            ClearMaxColumnStrings();
            mListControl.Click -= new SLList.ClickedEventHandler(SelectionChanged);
            mListControl.ItemChanged -= new ChangedEventHandler(this.OnItemChangedEvent);
            mListControl.Items.Clear();
            mListControl.Invalidate();
            mListControl.Click += new SLList.ClickedEventHandler(SelectionChanged);
            mListControl.ItemChanged += new ChangedEventHandler(this.OnItemChangedEvent);

            // Reset number of selected items to zero
            UpdateSelectionState();

        }

        /// <summary>
        /// Appends one column per header and seeds its width with the header text width.
        /// Columns[Index] points at the new column only when the grid had no columns, so call Clear
        /// before replacing columns. Example: a header measuring 40 px starts at 40;
        /// MaxColumnString then finds the stored empty string shorter, measures again, adds 30 and
        /// leaves 70.
        /// </summary>
        public void AddColumns(string[] Columns, SliQListView.GLColumn.T_SORT_COMPARE_KIND[] SortCompareKinds)
        {
            // Mismatched arrays go through the one-argument overload, which builds an array of
            // equal length, so the recursion stops after one step.
            if (SortCompareKinds.Length != Columns.Length)
            {
                AddColumns(Columns);
                return;
            }

            // Uses the grid's own BeginUpdate, so the mList row buffer is not cleared here.
            mListControl.BeginUpdate();
            ClearMaxColumnStrings();

            // Replaces any earlier widths array, sized only to the headers of this call.
            mColumnWidths = new int[Columns.Length];

            for (int Index = 0; Index <= Columns.Length - 1; Index++)
            {
                mColumnWidths[Index] = TextRenderer.MeasureText(Columns[Index], mListControl.Font).Width;

                mListControl.Columns.Add(new SliQListView.GLColumn(Columns[Index]));
                mListControl.Columns[Index].SortCompareKind = SortCompareKinds[Index];
                MaxColumnString(Index, Columns[Index]);
            }

            mListControl.EndUpdate();

        }

        public void AddColumns(string[] Columns)
        {
            // A new enum array already holds the default value in every slot, and its length
            // equals Columns.Length, so the two-argument overload takes its main path.
            SliQListView.GLColumn.T_SORT_COMPARE_KIND[] SortCompareKinds = new SliQListView.GLColumn.T_SORT_COMPARE_KIND[Columns.Length];
            for (int Index = 0; Index < Columns.Length - 1; Index++)
                SortCompareKinds[Index] = default(SliQListView.GLColumn.T_SORT_COMPARE_KIND);
            AddColumns(Columns, SortCompareKinds);
        }

        /// <summary>
        /// Grows a column's width to fit NewString. For columns below 19, measuring is skipped when
        /// the stored string is at least as long, and the stored string is then replaced by
        /// NewString whether it was longer or not. Example: stored "abc" and NewString "ab" skip
        /// measuring and store "ab", so a later "abc" is measured again. A Column at or past
        /// mColumnWidths.Length throws.
        /// </summary>
        private void MaxColumnString(int Column, string NewString)
        {
            bool FoundMaxWidth = true;
            if (Column < mMaxColumnStrings.Length - 1)
            {
                if (mMaxColumnStrings[Column].Length >= NewString.Length)
                {
                    FoundMaxWidth = false;
                }
                mMaxColumnStrings[Column] = NewString;
            }

            if (FoundMaxWidth)
            {
                int NewColumnSize = 0;
                // An empty string keeps the size at 0, which never beats a stored width.
                if (NewString != "")
                {
                    // The 30 px margin is added only to cell text. Example: text measuring 55 px
                    // gives 85, which replaces a stored 70 but not a stored 90, since widths only
                    // rise.
                    NewColumnSize = TextRenderer.MeasureText(NewString, mListControl.Font).Width + 30;
                }
                int CurrentColumnSize = mColumnWidths[Column];
                if (CurrentColumnSize < NewColumnSize)
                {
                    if (NewColumnSize > mColumnWidths[Column])
                    {
                        mColumnWidths[Column] = NewColumnSize;
                    }
                }

            }
        }

        /// <summary>
        /// Starts a batch and drops any rows still left in mList, so checkbox rows must be added
        /// after this call to appear at EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            mList.Clear();
            mListControl.BeginUpdate();
            // ItemChanged stays detached for the whole batch. EndUpdate removes it before adding
            // it back, so it is never subscribed twice.
            mListControl.ItemChanged -= new ChangedEventHandler(this.OnItemChangedEvent);
        }

        /// <SUMMARY>
        /// Set every column to the max string width of column collumn width, 
        /// at very least the size of the name of the column's header name
        /// </SUMMARY>
        public void EndUpdate()
        {
            // Index walks the columns in step with mColumnWidths, so width k goes to column k.
            int Index = 0;

            // Add all of the list items at once
            mListControl.Items.AddRange(mList);

            // now set the column widths to the width of the longest string
            foreach (int ColWidth in mColumnWidths)
            {
                // If setting a width throws, for example when there are more widths than columns,
                // the loop stops and the remaining widths are skipped.
                try
                {
                    mListControl.Columns[Index].Width = ColWidth;
                }
                catch (Exception)
                {
                    break;
                }

                Index += 1;
            }

            // Emptying the buffer keeps the next EndUpdate from adding the same rows a second
            // time.
            mList.Clear();
            mListControl.EndUpdate();
            // This reattaches the handler even if TrackItemChanges was set to false. Clear,
            // ClearRows and UpdateRow do the same. Going through TrackItemChanges keeps one
            // subscription when one of those ran inside the batch.
            TrackItemChanges = true;
        }

        // Add a row with no checkbox
        public void AddRow(string[] Values, object Tag)
        {
            // ColorCol -1 matches no column index, so no cell is colored.
            AddRow(Values, Tag, Color.White, -1);
        }

        // Add a row with a checkbox
        public void AddRow(bool Checked, int CheckCol, string[] Values, object Tag)
        {
            AddRow(Checked, CheckCol, Values, Tag, Color.White, -1);
        }

        /// <summary>
        /// Returns 0 when the grid or its column collection is null.
        /// </summary>
        public int NumColumns
        {
            get
            {
                if (mListControl == null || mListControl.Columns == null)
                    return 0;
                return mListControl.Columns.Count;
            }
        }

        // Add a row with no checkbox and a color
        public void AddRow(string[] Values, object Tag, System.Drawing.Color ColBackColor, int ColorCol)
        {
            // Empty Values adds nothing. The row is added to the grid's items at once rather than
            // to mList, so it needs no EndUpdate to be added, but the widths it grows are applied
            // only by the next EndUpdate. Values[Index] goes to SubItems[Index], and only cell
            // ColorCol gets ColBackColor.
            if (Values.Length > 0)
            {
                SliQListView.GLItem Item = new SliQListView.GLItem();
                Item.Text = Values[0];
                Item.Tag = Tag;
                mListControl.Items.Add(Item);
                MaxColumnString(0, Values[0]);
                for (int Index = 1; Index <= Values.Length - 1; Index++)
                {
                    Item.SubItems[Index].Text = Values[Index];
                    if (Index == ColorCol)
                    {
                        Item.SubItems[Index].BackColor = ColBackColor;
                    }
                    MaxColumnString(Index, Values[Index]);
                }

            }
        }

        // * * * * * *  Public Comparison Properties and Methods
        public SliQListView.GLItemCollection RawItems
        {
            // Edits made through this collection skip the width tracking and handler detaching
            // done by the methods here.
            get { return mListControl.Items; }
        }

        public int NumberOfItems
        {
            // Returns the same grid item count as Count.
            get { return mListControl.Items.Count; }
        }

        public bool Checked
        {
            // Reads only the first selected item and column 0; false when there are no columns,
            // column 0 has no checkboxes, nothing is selected or the item has no sub-items.
            get
            {
                // Make sure there is a column to show the checkbox
                if (mListControl.Columns.Count > 0)
                {
                    // Make sure the first column is a the checkbox column
                    if (mListControl.Columns[0].SubItemCheckBoxes && mListControl.SelectedItems.Count > 0)
                    {
                        // Get the first selected item
                        SliQListView.GLItem Item = (SliQListView.GLItem)mListControl.SelectedItems[0];
                        // It better have a checkbox sub-ItemType in the first column
                        if (Item.SubItems.Count > 0)
                        {
                            return Item.SubItems[0].Checked;
                        }
                    }
                }

                // Nothing is checked, so return false
                return false;

            }
        }

        /// <summary>
        /// Finds rows whose Tag is the same reference, then returns the check state in the first
        /// column with checkboxes; false when no row matches or no column has checkboxes.
        /// </summary>
        public bool CheckedItem(object Tag)
        {
            if (mListControl.Columns != null)
            {
                foreach (SliQListView.GLItem Item in mListControl.Items)
                {
                    if (Item.Tag == Tag)
                    {
                        if (Item.SubItems.Count > 0)
                        {
                            bool Checked = false;
                            int ColCount = 0;

                            // ColCount tracks the position of currentColumn so that the same index
                            // selects the matching sub-item.
                            foreach (SliQListView.GLColumn currentColumn in mListControl.Columns)
                            {
                                if (currentColumn.SubItemCheckBoxes)
                                {
                                    Checked = Item.SubItems[ColCount].Checked;
                                    return Checked;
                                }
                                ColCount += 1;
                            }


                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects, in grid order, the Tags of rows whose cell Col is checked; rows with Col or
        /// fewer sub-items are skipped, and the list stays empty when column Col has no checkboxes.
        /// </summary>
        public List<object> CheckedItems(int Col)
        {
            List<object> l = new List<object>();
            if (mListControl.Columns != null)
            {
                foreach (SliQListView.GLItem Item in mListControl.Items)
                {
                    if (Item.SubItems.Count > Col)
                    {
                        // Short cuircute evaluation.  Checked column must be present
                        // and in addition, the column must be checked to be 
                        // checkable.  If both of these are not true, then
                        // we don't have to continue the evalation.
                        if (mListControl.Columns[Col].SubItemCheckBoxes)
                        {
                            if (Item.SubItems[Col].Checked)
                            {
                                l.Add(Item.Tag);
                            }
                        }
                    }
                }
            }
            return l;
        }

        /// <summary>
        /// Sets cell Col of every row to State when column Col has checkboxes; rows with Col or
        /// fewer sub-items are left unchanged.
        /// </summary>
        public void SetCheckedState(int Col, bool State)
        {
            if (mListControl.Columns != null)
            {
                foreach (SliQListView.GLItem Item in mListControl.Items)
                {
                    if (Item.SubItems.Count > Col)
                    {
                        // Short cuircute evaluation.  Checked column must be present
                        // and in addition, the column must be checked to be 
                        // checkable.  If both of these are not true, then
                        // we don't have to continue the evalation.
                        if (mListControl.Columns[Col].SubItemCheckBoxes)
                        {

                            Item.SubItems[Col].Checked = State;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the row in mList, so it reaches the grid only when EndUpdate runs. Values[0]
        /// becomes the row text and the remaining values become sub-items appended in order through
        /// the shared mSubList.
        /// </summary>
        public void AddRow(bool Checked, int CheckedCol, string[] Values, object Tag, System.Drawing.Color ColBackColor, int ColorCol)
        {
            if (Values.Length > 0)
            {

                SliQListView.GLItem Item = new SliQListView.GLItem();
                Item.Text = Values[0];
                Item.Tag = Tag;
                mList.Add(Item);
                MaxColumnString(0, Values[0]);
                for (int Index = 1; Index <= Values.Length - 1; Index++)
                {
                    SliQListView.GLSubItem subItem = new SliQListView.GLSubItem();
                    // The shared list is cleared after AddRange, so each row starts with an empty
                    // one.
                    mSubList.Add(subItem);


                    subItem.Text = Values[Index];
                    if (Index == ColorCol)
                    {
                        subItem.BackColor = ColBackColor;
                    }
                    MaxColumnString(Index, Values[Index]);
                }
                Item.SubItems.AddRange(mSubList);
                mSubList.Clear();

                // Turns on checkboxes for column CheckedCol when it is in range. Example: with 3
                // columns, CheckedCol 3 skips this block, and the row gets no check state.
                if (CheckedCol < mListControl.Columns.Count)
                {
                    SliQListView.GLColumn col = (SliQListView.GLColumn)mListControl.Columns[CheckedCol];
                    if (!(col.SubItemCheckBoxes))
                    {
                        //!!!! this is a hack to convince this control that this column requires checkboxes
                        col.SubItemCheckBoxes = true;
                    }
                    col.SubItemCheckBoxes = true;
                    Item.SubItems[CheckedCol].Checked = Checked;
                }
            }
        }

        // Update a row with no checkbox
        public void UpdateRow(string[] Values, object Tag)
        {
            // ColorCol -1 colors no cell, as in the plain AddRow.
            UpdateRow(Values, Tag, Color.White, -1);
        }

        // Update a row with a checkbox
        public void UpdateRow(bool Checked, int CheckCol, string[] Values, object Tag)
        {
            UpdateRow(Checked, CheckCol, Values, Tag, Color.White, -1);
        }

        // Update a row with no checkbox and a color
        public void UpdateRow(string[] Values, object Tag, System.Drawing.Color ColBackColor, int ColorCol)
        {

            // ItemChanged is detached during the edit, so change events the grid raises for these
            // edits do not reach OnItemChangedEvent; the handler is re-added at the end.
            mListControl.ItemChanged -= new ChangedEventHandler(this.OnItemChangedEvent);

            // Find the itemtype with the matching tag
            SliQListView.GLItem Item;
            foreach (GLItem currentItem in mListControl.Items)
            {
                Item = (SliQListView.GLItem)currentItem;
                // Matches with Equals, unlike the reference comparison in the checkbox overload,
                // so Item.Tag must not be null here.
                if ((Item.Tag.Equals(Tag)))
                {
                    // Found it so add the value to it
                    Item.Text = Values[0];
                    MaxColumnString(0, Values[0]);
                    // Writes Values[k] into SubItems[k] for every k, including 0 next to
                    // Item.Text, and colors SubItems[ColorCol]. Example: three values with
                    // ColorCol 2 set the texts of sub-items 0 to 2 and color sub-item 2.
                    for (int Iter = 1; Iter <= Values.Length; Iter++)
                    {
                        Item.SubItems[Iter - 1].Text = Values[Iter - 1];
                        MaxColumnString(Iter - 1, Values[Iter - 1]);
                        if (Iter == ColorCol)
                            Item.SubItems[Iter].BackColor = ColBackColor;
                    }
                    // Adds the updated row to the selection without clearing others; only the
                    // first matching row is updated.
                    Item.Selected = true;
                    mListControl.Invalidate();
                    break;

                }
            }
            mListControl.ItemChanged += new ChangedEventHandler(this.OnItemChangedEvent);

        }

        // Update a row with a checkbox and a color
        public void UpdateRow(bool Checked, int CheckedCol, string[] Values, object Tag, System.Drawing.Color ColBackColor, int ColorCol)
        {

            // Uses the same detach-and-restore as the plain overload, but matches rows by
            // reference.
            mListControl.ItemChanged -= new ChangedEventHandler(this.OnItemChangedEvent);


            // Find the itemtype with the matching tag
            SliQListView.GLItem Item;
            foreach (GLItem currentItem in mListControl.Items)
            {
                Item = (SliQListView.GLItem)currentItem;
                if (Item.Tag == Tag)
                {
                    // Found it so add the value to it
                    Item.Text = Values[0];
                    MaxColumnString(0, Values[0]);
                    for (int Iter = 1; Iter <= Values.Length; Iter++)
                    {
                        Item.SubItems[Iter - 1].Text = Values[Iter - 1];
                        MaxColumnString(Iter - 1, Values[Iter - 1]);
                        if (Iter == ColorCol)
                            Item.SubItems[Iter].BackColor = ColBackColor;
                    }
                    Item.Selected = true;
                    mListControl.Invalidate();

                    // Unlike AddRow, sets the check state only when the column already has
                    // checkboxes; otherwise Checked is ignored.
                    if (CheckedCol < mListControl.Columns.Count)
                    {
                        SliQListView.GLColumn col = (SliQListView.GLColumn)mListControl.Columns[CheckedCol];
                        if (col.SubItemCheckBoxes)
                            Item.SubItems[CheckedCol].Checked = Checked;
                    }

                    break;
                }
            }


            mListControl.ItemChanged += new ChangedEventHandler(this.OnItemChangedEvent);

        }

        /// <summary>
        /// Returns the same count as NumberOfItems.
        /// </summary>
        public int Count
        {
            get { return mListControl.Items.Count; }
        }

        // Returns the index of the selected item
        // If multiselect is off, then the index is the only item it could be
        // if multiselect is on, then returns the first item only
        // To get multiselect, use the SelectedItems() proceedure
        public int SelectedIndex
        {
            // Returns -1 before the grid has a window handle or when nothing is selected.
            get
            {
                // Returns the first index
                if (mListControl.IsHandleCreated)
                {
                    if (mListControl.SelectedIndices != null)
                    {
                        if (mListControl.SelectedIndices.Count > 0)
                        {
                            return (int)mListControl.SelectedIndices[0];
                        }
                    }
                }
                return -1;
            }
            // An index in range clears other selections, scrolls to the row, selects it and raises
            // RowClickedEvent with its Tag unless BlockEvents is set. An index out of range, for
            // example -1, leaves the grid unchanged but still raises RowClickedEvent with that
            // value and a null Tag unless blocked.
            set
            {
                // Check for valid index
                if (value >= 0 & value < mListControl.Items.Count)
                {
                    // Unselect everything else and select this index
                    mListControl.UnselectAll();
                    mListControl.EnsureVisible(value);

                    if (value < mListControl.Items.Count)
                    {
                        mListControl.Items[value].Selected = true;
                    }

                    // Call the Rowclicked event here
                    if (mListControl.IsHandleCreated & mListControl.SelectedIndices.Count > 0)
                    {
                        if (RowClickedEvent != null & !mBlockEvents)
                        {
                            RowClickedEvent(this, value, mListControl.Items[value].Tag);
                        }
                    }
                }
                else
                {
                    if (RowClickedEvent != null & !mBlockEvents)
                    {
                        RowClickedEvent(this, value, null);
                    }
                }

            }
        }

        public object SelectedTag
        {
            // Returns null before the grid has a window handle or when nothing is selected.
            get
            {
                // Returns the Tag object of the first index
                if (mListControl.IsHandleCreated)
                {
                    if (mListControl.SelectedIndices != null)
                    {
                        if (mListControl.SelectedIndices.Count > 0)
                        {
                            return ((SliQListView.GLItem)mListControl.SelectedItems[0]).Tag;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// There is no range check here, so an out-of-range Index fails inside the grid's item
        /// collection.
        /// </summary>
        public object TagforIndex(int Index)
        {
            return mListControl.Items[Index].Tag;
        }

        public System.Collections.ArrayList SelectedItems
        {
            get { return mListControl.SelectedItems; }
        }

        /// <summary>
        /// Iter counts rows alongside the foreach so the match's position can go to EnsureVisible.
        /// The row joins the current selection instead of replacing it, and only the first
        /// reference match is selected.
        /// </summary>
        public bool SelectItemWithTag(object Tag)
        {
            int Iter = 0;


            SliQListView.GLItem Item;
            foreach (GLItem currentItem in mListControl.Items)
            {
                Item = (SliQListView.GLItem)currentItem;
                if (Item.Tag == Tag)
                {
                    // Select this row
                    mListControl.Items[Iter].Selected = true;
                    // Make this visible
                    mListControl.EnsureVisible(Iter);
                    return true;
                }
                Iter += 1;

            }


            // It wasn't there
            return false;
        }

        /// <summary>
        /// Handles grid clicks, using e.SubItemIndex as a row index into Items, with -1 meaning no
        /// row. It stores that index for DoubleClicked and raises RowClickedEvent without checking
        /// BlockEvents.
        /// </summary>
        private void SelectionChanged(object sender, ClickEventArgs e)
        {

            if (e.SubItemIndex == -1)
            {
                // Selection was changed
                mRowClickedIndex = -1;
            }
            else
            {
                mRowClickedIndex = e.SubItemIndex;
            }

            if (RowClickedEvent != null)
            {
                if (e.SubItemIndex == -1)
                {
                    RowClickedEvent(this, -1, null);
                }
                else
                {
                    RowClickedEvent(this, e.SubItemIndex, ((SliQListView.GLItem)mListControl.Items[e.SubItemIndex]).Tag);
                }

            }
        }

        public int SelectedCount
        {
            // Returns 0 when the grid reports no SelectedItems list.
            get
            {
                int Count = 0;
                if (mListControl.SelectedItems != null)
                {
                    Count = mListControl.SelectedItems.Count;
                }
                return Count;
            }
        }

        /// <summary>
        /// Raises RowDoubleClickedEvent for the row stored by the last click, only when a row was
        /// clicked, events are not blocked, and that index is still within the current items, which
        /// may have been cleared since the click.
        /// </summary>
        private void DoubleClicked(object sender, System.EventArgs e)
        {
            if (RowDoubleClickedEvent != null)
            {
                if (mRowClickedIndex != -1)
                {
                    if (!mBlockEvents)
                    {
                        if (mListControl.Items.Count > 0)
                        {
                            if (mRowClickedIndex < mListControl.Items.Count)
                            {
                                RowDoubleClickedEvent(this, mRowClickedIndex, ((SliQListView.GLItem)mListControl.Items[mRowClickedIndex]).Tag);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the count equals mSelectedCount; otherwise it stores the new count,
        /// even without subscribers. A count of 0 gives NO, 1 gives ONE, and more gives MANY only
        /// when the previous count was 1 or less. Example from 0: counts 2, 3, 1 raise MANY,
        /// nothing, then ONE.
        /// </summary>
        private void UpdateSelectionState()
        {
            int SelCount = 0;
            if (mListControl.SelectedIndices != null)
            {
                SelCount = mListControl.SelectedIndices.Count;
            }
            if (SelCount != mSelectedCount)
            {
                if (SelectionState != null)
                {
                    if (SelCount == 0)
                    {
                        SelectionState(T_SELECTION_STATE.NO_SELECTED_ITEMS);
                    }
                    else if (SelCount == 1)
                    {
                        SelectionState(T_SELECTION_STATE.ONE_SELECTED_ITEM);
                    }
                    else if (SelCount > 1 && mSelectedCount <= 1)
                    {
                        SelectionState(T_SELECTION_STATE.MANY_SELECTED_ITEMS);
                    }
                }
                this.mSelectedCount = SelCount;
            }
        }

        /// <summary>
        /// This property can only be set. true removes before adding, so repeated calls keep one
        /// subscription; false detaches, and the handler stays off until true is set again or
        /// Clear, ClearRows, UpdateRow or EndUpdate re-adds it.
        /// </summary>
        public bool TrackItemChanges
        {
            set
            {
                if (value)
                {
                    mListControl.ItemChanged -= new ChangedEventHandler(this.OnItemChangedEvent);
                    mListControl.ItemChanged += new ChangedEventHandler(this.OnItemChangedEvent);
                }
                else
                    mListControl.ItemChanged -= new ChangedEventHandler(this.OnItemChangedEvent);
            }
        }
        /// <summary>
        /// Acts only on ItemSelected changes with a non-null item, and raises
        /// ObjectSelectionChanged only when some column has checkboxes, taking Checked from that
        /// column's sub-item; a grid without checkbox columns raises nothing.
        /// </summary>
        private void OnItemChangedEvent(object sender, ChangedEventArgs e)
        {

            // only consider properly Selected events!
            if (e.Type == ChangedTypes.ItemSelected)
            {
                if (ObjectSelectionChanged != null)
                {
                    if (e.Item != null)
                    {
                        bool Checked = false;
                        // Find out if this has a checkbox
                        if (mListControl.Columns != null)
                        {
                            int Iter = 0;
                            // Make sure the Checked column is enabled
                            foreach (SliQListView.GLColumn Column in mListControl.Columns)
                            {
                                if (Column.SubItemCheckBoxes)
                                {
                                    Checked = e.Item.SubItems[Iter].Checked;
                                    ObjectSelectionChanged(e.Item.Tag, e.Item.Selected, Checked);
                                    break;
                                }
                                Iter += 1;
                            }
                        }
                    }
                }
            }
        }

    }
}
