namespace SurveyToGo.ControlLib
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data;
  using System.Diagnostics;
  using System.Drawing;
  using System.Windows.Forms;
  using SPSGWrap;

  /// <summary>
  /// Displays a data table in a grid with auto-filter column headers, a row count label
  /// and links to export all or only the filtered rows to an Excel file.
  /// </summary>
  public class FilterableDataGridView : UserControl
  {
    public event DataGridViewRowCancelEventHandler UserDeletingRow;

    /// <summary>
    /// Event fired when the user leaves a cell after editing data within it.
    /// </summary>
    public event DataGridViewCellValidatingEventHandler CellValidating
    {
      add
      {
        dataGridView1.CellValidating += value;
      }
      remove
      {
        dataGridView1.CellValidating -= value;
      }
    }

    /// <summary>
    /// Gets or sets the value used when a DataSource is set but returns a DBNull or null value
    /// </summary>
    public object DataSourceNullValue
    {
      get
      {
        return dataGridView1.DefaultCellStyle.DataSourceNullValue;
      }

      set
      {
        dataGridView1.DefaultCellStyle.DataSourceNullValue = value;
      }
    }

    /// <summary>
    /// Gets the underlying DataGridView for the control.  Used to interact with the datacontents beyond Bindable and Generic behaviors.
    /// </summary>
    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DataGridView View
    {
      get
      {
        return dataGridView1;
      }
    }

    /// <summary>
    /// This should be set to false for exports and true for displays in all cases
    /// </summary>
    public bool UseExtandedCaptionFormat
    {
      get
      {
        return this.mUseExtandedCaptionFormat;
      }

      set
      {
        this.mUseExtandedCaptionFormat = value;
      }
    }

    public int DataGridViewCount
    {
      get
      {
        return dataGridView1.Columns.Count;
      }
    }

    /// <summary>
    /// Gets a flag for whether or not the control allows editing of its contents
    /// </summary>
    public bool ReadOnly
    {
      get
      {
        return dataGridView1.ReadOnly;
      }

      set
      {
        dataGridView1.ReadOnly = value;
      }
    }

    /// <summary>
    /// Determines if the datagrid has its own copy of the data or if it modifies its source directly.  Default is to share the datasource
    /// </summary>
    public bool CopyData
    {
      get
      {
        return mCopyData;
      }
    }

    /// <summary>
    /// Gets the datatable bound to control.
    /// </summary>
    public System.Data.DataTable Data
    {
      get
      {
        return mOrigData;
      }
    }

    /// <summary>
    /// Gets the datatable bound to control (includes additional columns added in UI).
    /// </summary>
    public System.Data.DataTable WorkingData
    {
      get
      {
        return mWorkingData;
      }
    }

    /// <summary>
    /// Gets the working data view (only visible data).
    /// </summary>
    public DataView FilteredData
    {
      get
      {
        return mBindingSource.List as DataView;
      }
    }

    /// <summary>
    /// Gets or sets whether or not the user is allowed to add rows to the data
    /// </summary>
    public bool AllowUserToAddRows
    {
      get
      {
        return dataGridView1.AllowUserToAddRows;
      }

      set
      {
        dataGridView1.AllowUserToAddRows = value;
      }
    }

    /// <summary>
    /// Gets or sets whether or not the user is allowed to delete rows from the data
    /// </summary>
    public bool AllowUserToDeleteRows
    {
      get
      {
        return dataGridView1.AllowUserToDeleteRows;
      }

      set
      {
        dataGridView1.AllowUserToDeleteRows = value;
      }
    }

    /// <summary>
    /// Gets or sets whether or not a user is allowed to re-order grid columns
    /// </summary>
    public bool AllowUserToOrderColumns
    {
      get
      {
        return dataGridView1.AllowUserToOrderColumns;
      }

      set
      {
        dataGridView1.AllowUserToOrderColumns = value;
      }
    }

    /// <summary>
    /// Gets the DataGridViewColumnCollection for the underlying data grid
    /// </summary>
    public DataGridViewColumnCollection GridColumns
    {
      get
      {
        return dataGridView1.Columns;
      }
    }
    
    /// <summary>
    /// Filter used for sorting and searching
    /// </summary>
    protected string Filter
    {
      get
      {
        return mBindingSource.Filter;
      }
    }
   
    protected DataTable mOrigData;                        // ref to source data,no copy made
    protected DataTable mWorkingData;                     // data in use, could be a copy of orig 
    private BindingSource mBindingSource;
    private IContainer components;
    private bool mUseExtandedCaptionFormat;
    private AddedColumn[] mNewColumns;                    // All added columns in PrepData()
    private bool mCopyData;                               // flag for whether or not to work with a copy of the data
    protected DBDataGridView dataGridView1;
    private System.Windows.Forms.Label lblFilteredLines;
    protected System.Windows.Forms.LinkLabel lLblClearFilter;
    protected System.Windows.Forms.LinkLabel lnkExport;
    protected System.Windows.Forms.LinkLabel lnkExportFiltered;

    /// <summary>
    /// Initializes a new instance of the FilterableDataGridView class.
    /// </summary>
    public FilterableDataGridView()
    {
      mBindingSource = new BindingSource();

      InitializeComponent();

      mBindingSource.ListChanged += new ListChangedEventHandler(this.UpdateFilteredRowCount);
      mBindingSource.BindingComplete += new BindingCompleteEventHandler(this.mBindingSource_BindingComplete);

      mUseExtandedCaptionFormat = false;
      dataGridView1.UserDeletingRow += dataGridView1_UserDeletingRow;

      dataGridView1.AlternatingRowsDefaultCellStyle.BackColor = SystemColors.ButtonHighlight;
    }    

    private void dataGridView1_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
    {
      if (UserDeletingRow != null)
      {
        UserDeletingRow(this, e);
      }
    }

    /// <summary>
    /// Override to supply the columns that are added to the working data.
    /// </summary>
    /// <param name="ioColumns"></param>
    protected virtual void AddColumns(List<AddedColumn> ioColumns)
    {
      // nothing here to see
    }

    /// <summary>
    /// Adds the given columns at the start of the datatable and sets their initial values in every row.
    /// </summary>
    public static void FixDataTable(DataTable inTable, AddedColumn[] inColumns)
    {
      for (int i = 0; inColumns != null && i < inColumns.Length; i++)
      {
        DataColumn newCol = inTable.Columns.Add(inColumns[i].ColumnName, inColumns[i].ColumnType);
        newCol.Caption = inColumns[i].Caption;
        newCol.SetOrdinal(i);
      }

      if (inColumns == null || inColumns.Length == 0)
      {
        return;
      }

      foreach (DataRow row in inTable.Rows)
      {
        for (int i = 0; i < inColumns.Length; i++)
        {
          row[i] = inColumns[i].InitValue;
        }
      }
    }

    private void mBindingSource_BindingComplete(object sender, BindingCompleteEventArgs e)
    {
    }

    /// <summary>
    /// Binds the control to the given data without copying it.
    /// </summary>
    public void SetData(DataTable inData) 
    {
      SetData(inData, false);
    }

    public void SetData(DataTable inData, bool inCopyData) 
    {
      if (mBindingSource != null)
      {
        mBindingSource.ListChanged -= new ListChangedEventHandler(this.UpdateFilteredRowCount);
        mBindingSource.BindingComplete -= new BindingCompleteEventHandler(this.mBindingSource_BindingComplete);

        mBindingSource.Filter = null;
        mBindingSource.Dispose();
        mBindingSource = null;
      }

      this.mOrigData = inData;
      this.mCopyData = inCopyData;

      if (mCopyData)
      {
        this.mWorkingData = mOrigData.Copy();
      }
      else 
      {
        this.mWorkingData = mOrigData;
      }
      DataTableUtils.FixDataTableTurkishLocal(mWorkingData);

      mBindingSource = new BindingSource();
      mBindingSource.ListChanged += new ListChangedEventHandler(this.UpdateFilteredRowCount);
      mBindingSource.BindingComplete += new BindingCompleteEventHandler(this.mBindingSource_BindingComplete);

      SetDataGrid();
    }

    /// <summary>
    /// Adds a new column to the underlying datatable and the datagrid
    /// </summary>
    /// <param name="inColumnName">name of column for underlying table</param>
    /// <param name="inCaption">display caption to user</param>
    /// <param name="inType">type of the column</param>
    /// <param name="inInitValue">value set in every existing row when it is of inType</param>
    /// <returns>the ordinal of the added column</returns>
    public int AddColumn(string inColumnName, string inCaption, Type inType, object inInitValue)
    {
      System.Data.DataColumn newCol = mWorkingData.Columns.Add(inColumnName, inType);

      if (inInitValue != null && inInitValue.GetType() == inType)
      {
        foreach (DataRow row in mWorkingData.Rows)
        {
          row[mWorkingData.Columns.Count - 1] = inInitValue;
        }
      }

      DataGridViewColumn col = CreateDataGridViewColumn(newCol);
      col.DataPropertyName = newCol.ColumnName;
      col.HeaderCell = new DataGridViewAutoFilterColumnHeaderCell(col.InheritedStyle.Font);
      col.HeaderText = inCaption;
      
      this.dataGridView1.Columns.Add(col);

      return newCol.Ordinal;
    }

    protected virtual void PrepData()
    {
      List<AddedColumn> newColumns = new List<AddedColumn>();

      AddColumns(newColumns);
      this.mNewColumns = newColumns.ToArray();

      FixDataTable(mWorkingData, mNewColumns);
    }

    protected virtual void AfterBind() 
    {
    }

    protected virtual void PrepGrid() 
    {
      // Derived class will fill this in.
    }

    protected void StopBindingEvents()
    {
      mBindingSource.RaiseListChangedEvents = false;
      mWorkingData.BeginLoadData();
    }

    protected void ContinueBindingEvents()
    {
      mWorkingData.EndLoadData();
      mBindingSource.RaiseListChangedEvents = true;
      mBindingSource.ResetBindings(false);
    }

    /// <summary>
    /// Data is now in the table, so fill the grid with the data from the table
    /// </summary>
    protected virtual void SetDataGrid()
    {
      dataGridView1.SuspendLayout();
      RestartDataGridView();

      // Calls to derived classes.
      PrepData();
      PrepGrid();

      // Columns are created below, not generated automatically.
      dataGridView1.AutoGenerateColumns = false;

      // Now bind the table to the data.
      mBindingSource.DataSource = this.mWorkingData; // Bind to data source tbl is expensive
                                      // as it runs like O(n) against data size and number columns.
      dataGridView1.DataSource = mBindingSource;

      // Now create a grid column for each data column.
      foreach (DataColumn col in mWorkingData.Columns)
      {
        // Create the autofilter column.
        DataGridViewColumn autoFilterColumn = CreateDataGridViewColumn(col);
          
        if (autoFilterColumn.DataPropertyName == null || 
          autoFilterColumn.DataPropertyName == string.Empty)
        {
          autoFilterColumn.DataPropertyName = col.ColumnName;
        }
        autoFilterColumn.FillWeight = 1;

        dataGridView1.Columns.Add(autoFilterColumn);

        // Set the column header style.
        autoFilterColumn.HeaderCell = CreateDataGridViewHeader(col, autoFilterColumn.InheritedStyle.Font);
        SetHeaderAndCaption(autoFilterColumn, col);
      } 

      AfterBind();

      // Enable the grid to update.
      dataGridView1.ResumeLayout();
    }

    /// <summary>
    /// Resets the control and removes all data
    /// </summary>
    public void ClearAll()
    {
      // Restart data grid view
      RestartDataGridView();

      this.mWorkingData = null;
      this.mOrigData = null;
    }

    /// <summary>
    /// Re-initializes the DataGridView to restart a build.
    /// </summary>
    private void RestartDataGridView()
    {
      // Mono keeps the grid scrolled to its last shown column through Columns.Clear, so painting and binding
      // the next columns index past them: moving the current cell to the first column scrolls back while they are there
      DataGridViewRow currentRow = dataGridView1.CurrentRow;
      if (currentRow != null && dataGridView1.Columns[0].Visible)
      {
        dataGridView1.CurrentCell = null;
        dataGridView1.CurrentCell = currentRow.Cells[0];
      }
      dataGridView1.Columns.Clear();
      dataGridView1.DataSource = null;
      mBindingSource.Filter = null;
      mBindingSource.DataSource = null;
    }

    protected virtual void SetHeaderAndCaption(DataGridViewColumn inGridViewCol, DataColumn inCol)
    {
      // The mUseExtandedCaptionFormat flag sets whether the header shows "caption (column name)"
      // or just the plain caption
      if (mUseExtandedCaptionFormat)
      {
        if (!inCol.Caption.Equals(inCol.ColumnName))
        {
          inGridViewCol.HeaderText = string.Format("{0} ({1})", inCol.Caption, inCol.ColumnName);
        }
        else 
        {
          inGridViewCol.HeaderText = inCol.Caption;
        }
      }
      else 
      {
        inGridViewCol.HeaderText = inCol.Caption;
        inGridViewCol.Name = inCol.ColumnName;
      }
    }

    protected virtual DataGridViewColumnHeaderCell CreateDataGridViewHeader(DataColumn col, Font inFont)
    {
      return new DataGridViewAutoFilterColumnHeaderCell(inFont);
    }
    
    /// <summary>
    /// Override if wishes to set custom columns. Factory pattern.
    /// </summary>
    /// <param name="inCol"></param>
    /// <returns></returns>
    protected virtual DataGridViewColumn CreateDataGridViewColumn(DataColumn inCol)
    {
      return DGVUtils.CreateGridViewColumn(inCol);
    }

    protected virtual void DoCellValueChanged() 
    {
      // no op
    }
   
    /// <summary>
    /// Clears the current filter on the datasource.
    /// </summary>
    public void ClearFilter()
    {
      mBindingSource.Filter = null;
    }

    private void UpdateFilteredRowCount(object sender, ListChangedEventArgs e)
    {
      UpdateFilteredRowCount();

      OnListChanged(e);
    }      

    /// <summary>
    /// Method called when underlying data is changed in any way.
    /// </summary>
    /// <param name="e"></param>
    public virtual void OnListChanged(ListChangedEventArgs e)
    {
      // nothing to do here- we've yet to care about the data table
    }

    private void UpdateFilteredRowCount()
    {
      if (mBindingSource.Count != mWorkingData.Rows.Count)
      {
        this.lblFilteredLines.Text = string.Format(MsgFormatter.GetLocalizedMessage(this, "FoundFmt"), mBindingSource.Count, mWorkingData.Rows.Count);
      }
      else
      {
        this.lblFilteredLines.Text = string.Format(MsgFormatter.GetLocalizedMessage(this, "LinesFmt"), mWorkingData.Rows.Count);
      }        
    }

    private void lLblClearFilter_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      ClearFilter();
    }

    /// <summary>
    /// Sometimes you will want to remove columns from the grid that need to remain in the underlying data.  For these cases, we remove them from the grid.
    /// </summary>
    /// <param name="inColumnIndex"></param>
    public void MakeColumnInvisable(int inColumnIndex)
    {
      this.dataGridView1.Columns[inColumnIndex].Visible = false;
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    /// <param name="inDataColumn">column in the underlying data</param>
    public void MakeColumnInvisable(DataColumn inDataColumn)
    {
        // NO-Op
    }

    /// <summary>
    /// Forwards cell value changes to DoCellValueChanged so derived controls need not handle the grid event.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        DoCellValueChanged();        
    }

    protected virtual DataTable GetTableToExport(DataTable inTable)
    {
      return inTable;
    }

    private void lnkExport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      DoExport();
    }

    /// <summary>
    /// Hides the export links of this control.
    /// </summary>
    public void HideExportLink()
    {
      lnkExport.Visible = false;
      lnkExportFiltered.Visible = false;
    }

    public void DoExport()
    {
      try
      {
        SaveFileDialog dlg = new SaveFileDialog();

                dlg.Filter = "Excel Files (2007 *.xlsx)|*.xlsx|Excel Files (2003 *.xls)|*.xls";
        dlg.Title = "Choose file";
        if (dlg.ShowDialog() == DialogResult.OK && this.mWorkingData != null)
        { 
          if (WorkbookWrap.WriteFromTable(dlg.FileName, GetTableToExport(mWorkingData), false, false, false))
          {
            if (MessageBox.Show(MsgFormatter.GetLocalizedMessage(this, "FileSuccess"),"Success", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
          {
            try
            {
              Process.Start(dlg.FileName);
            }
            catch(Exception ex)
            {
                            MessageBox.Show(this, MsgFormatter.GetLocalizedMessage(this, "ErrorOpen") + ex.Message, MsgFormatter.GetLocalizedMessage(this, "Error"));
            }
          }
        } 
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, MsgFormatter.GetLocalizedMessage(this, "Error"));
      }
    }

    private void lnkExportFiltered_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      DoExportFiltered();
    }

    public void DoExportFiltered()
    {
      try
      {
        SaveFileDialog dlg = new SaveFileDialog();

                dlg.Filter = "Excel Files (2007 *.xlsx)|*.xlsx|Excel Files (2003 *.xls)|*.xls"; 
        dlg.Title = "Choose file";
        if (dlg.ShowDialog() == DialogResult.OK && this.FilteredData != null)
        {
          if (WorkbookWrap.WriteFromTable(dlg.FileName, this.GetTableToExport(FilteredData.ToTable()), false, false, false))
          {
            if (MessageBox.Show(MsgFormatter.GetLocalizedMessage(this, "FileSuccess"), MsgFormatter.GetLocalizedMessage(this, "Success"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
              try
              {
                Process.Start(dlg.FileName);
              }
              catch(Exception ex)
              {
                MessageBox.Show(this, MsgFormatter.GetLocalizedMessage(this, "ErrorOpen") + ex.Message, MsgFormatter.GetLocalizedMessage(this, "Error"));
              }
            }
          }        
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, MsgFormatter.GetLocalizedMessage(this, "Error"));
      }
    }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterableDataGridView));
            this.lLblClearFilter = new System.Windows.Forms.LinkLabel();
            this.lblFilteredLines = new System.Windows.Forms.Label();
            this.lnkExport = new System.Windows.Forms.LinkLabel();
            this.lnkExportFiltered = new System.Windows.Forms.LinkLabel();
            this.dataGridView1 = new DBDataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // lLblClearFilter
            // 
            resources.ApplyResources(this.lLblClearFilter, "lLblClearFilter");
            this.lLblClearFilter.Name = "lLblClearFilter";
            this.lLblClearFilter.TabStop = true;
            this.lLblClearFilter.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lLblClearFilter_LinkClicked);
            // 
            // lblFilteredLines
            // 
            resources.ApplyResources(this.lblFilteredLines, "lblFilteredLines");
            this.lblFilteredLines.Name = "lblFilteredLines";
            // 
            // lnkExport
            // 
            resources.ApplyResources(this.lnkExport, "lnkExport");
            this.lnkExport.Name = "lnkExport";
            this.lnkExport.TabStop = true;
            this.lnkExport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkExport_LinkClicked);
            // 
            // lnkExportFiltered
            // 
            resources.ApplyResources(this.lnkExportFiltered, "lnkExportFiltered");
            this.lnkExportFiltered.Name = "lnkExportFiltered";
            this.lnkExportFiltered.TabStop = true;
            this.lnkExportFiltered.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkExportFiltered_LinkClicked);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            // 
            // FilterableDataGridView
            // 
            this.Controls.Add(this.lnkExportFiltered);
            this.Controls.Add(this.lnkExport);
            this.Controls.Add(this.lblFilteredLines);
            this.Controls.Add(this.lLblClearFilter);
            this.Controls.Add(this.dataGridView1);
            this.Name = "FilterableDataGridView";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
  }
}
