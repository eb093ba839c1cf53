/*
 * Builds DataGridView columns from a DataTable's schema and then binds the table.
 * BindAndCreateColumns clears the grid and its data source, asks CreateGridViewColumn for one
 * column per DataColumn, copies the caption, name and read-only flag onto it, and attaches the
 * table only after all columns are added. CreateGridViewColumn picks the column kind from the
 * DataColumn's data type, or from a "SpecialType" extended property, and links the column to the
 * data by column name. Null images are shown through a private cell type that returns a blank
 * bitmap instead of passing DBNull to the base cell.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using Lorbenix.GenericLib;
using System.Drawing;

namespace SurveyToGo.ControlLib
{
    public static class DGVUtils
    {
        public static void BindAndCreateColumns(DataGridView ioView,DataTable inTable)
        {
            ioView.Columns.Clear();
            // Unbinding before adding columns means the new columns go into an unbound grid and
            // are matched to the table by DataPropertyName once it is attached below.
            ioView.DataSource = null;
            // A null table leaves the grid with no columns and a null DataSource.
            if (inTable != null)
            {
                foreach (DataColumn col in inTable.Columns)
                {
                    DataGridViewColumn view = CreateGridViewColumn(col);
                    view.HeaderText = col.Caption;
                    view.Name = col.ColumnName;
                    view.ReadOnly = col.ReadOnly;
                    ioView.Columns.Add(view);

                }
            }
            ioView.DataSource = inTable;
        }

        public static DataGridViewColumn CreateGridViewColumn(DataColumn inCol)
        {
            DataGridViewColumn RetVal = null;
            // The checks run in a fixed order: bool, Color, enum, Image, then the SpecialType
            // property, with a text box as the fallback; a bool column becomes a checkbox even if
            // it also carries a SpecialType.
            if (inCol.DataType == typeof(bool))
            {
                RetVal = new DataGridViewCheckBoxColumn();
            }
            else if (inCol.DataType == typeof(Color))
            {
                RetVal = new ColorPickerColumn();
            }
            else if (inCol.DataType.BaseType == typeof(Enum))
            {
                // Enum types are detected by their base type; for example a DayOfWeek column gets
                // a combo box with seven entries.
                RetVal = new DataGridViewComboBoxColumn();
                List<ObjectString<Enum>> Items = new List<ObjectString<Enum>>();
                foreach (Enum item in Enum.GetValues(inCol.DataType))
                {
                    // Each entry pairs the enum member itself with its name, so the cell stores
                    // the enum value and shows the name.
                    Items.Add(new ObjectString<Enum>(item, item.ToString()));
                }
                ((DataGridViewComboBoxColumn)RetVal).DataSource = Items.ToArray();
                ((DataGridViewComboBoxColumn)RetVal).DisplayMember = "String";
                ((DataGridViewComboBoxColumn)RetVal).ValueMember = "Value";
            }
            else if (inCol.DataType == typeof(Image))
            {
                RetVal = new DataGridViewImageColumn();
                // Replacing the template makes every new cell in this column use the DBNull-aware
                // cell below.
                RetVal.CellTemplate = new NullImageCell();
            }
            else if (inCol.ExtendedProperties.ContainsKey("SpecialType"))
            {
                // SpecialType must hold a Type with a constructor taking one argument, and
                // SpecialTypeParm is passed to it; if the created object is not a
                // DataGridViewColumn, RetVal is null and setting Name below throws.
                Type colType = inCol.ExtendedProperties["SpecialType"] as Type;
                Object colParm = inCol.ExtendedProperties["SpecialTypeParm"];
                RetVal = Activator.CreateInstance(colType, colParm) as DataGridViewColumn;
            }
            else
            {
                RetVal = new DataGridViewTextBoxColumn();
            }
            RetVal.Name = inCol.ColumnName;
            // DataPropertyName is what ties the column to the table's data when the grid is bound.
            RetVal.DataPropertyName = inCol.ColumnName;
            return RetVal;
        }

        /// <summary>
        /// Image cell that shows a row without an image (DBNull) as an empty cell, on Windows as under
        /// Mono (whose image cell converts DBNull to Image and throws, and paints null as a missing image).
        /// </summary>
        private class NullImageCell : DataGridViewImageCell
        {
            /// <summary>
            /// A single blank bitmap is shared by all NullImageCell instances.
            /// </summary>
            private static readonly Image sEmpty = new Bitmap(1, 1);

            protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
            {
                // Only DBNull is replaced; any other value, including a real image, goes through
                // the base cell's formatting.
                return value is DBNull ? sEmpty : base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
            }
        }
    }
}
