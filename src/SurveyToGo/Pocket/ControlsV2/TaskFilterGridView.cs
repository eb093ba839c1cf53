using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.ControlLib;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Logic;

using SurveyToGo.ControlLib.TouchTextBox;

namespace SurveyToGo.Pocket.ControlsV2
{
    /// <summary>
    /// Filterable grid view for the task list.
    /// </summary>
    public class TaskFilterGridView : FilterableDataGridView
    {
        /// <summary>
        /// Combonents container.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public TaskFilterGridView()
        {
            InitializeComponent();
        }

        protected override System.Data.DataTable GetTableToExport(System.Data.DataTable inTable)
        {
            DataTable exportOnly = inTable.Copy();

            exportOnly.Columns.Remove(exportOnly.Columns[TaskListShower.eTasksColumn.StatusIcon.ToString()]);
            return exportOnly;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TaskFilterGridView
            // 
            this.lLblClearFilter.Visible = false;
            this.lnkExport.Visible = false;
            this.lnkExportFiltered.Visible = false;

            this.Name = "TaskFilterGridView";
            this.Size = new System.Drawing.Size(430, 229);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
