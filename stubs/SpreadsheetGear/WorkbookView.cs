// Stand-in for SpreadsheetGear.Windows.Forms.WorkbookView: only the members that SPSGWrap's
// UIWrapper calls. It holds the active workbook; it draws no cells.
using System.Threading;
using System.Windows.Forms;

namespace SpreadsheetGear.Windows.Forms {
	public class CellBeginEditEventArgs : System.ComponentModel.CancelEventArgs {
	}

	public delegate void CellBeginEditEventHandler(object sender, CellBeginEditEventArgs e);

	public class WorkbookView : UserControl {
		private readonly object mLock = new object();

		public event CellBeginEditEventHandler CellBeginEdit;

		public IWorkbook ActiveWorkbook { get; set; }

		public void GetLock() {
			Monitor.Enter(mLock);
		}

		public void ReleaseLock() {
			Monitor.Exit(mLock);
		}
	}
}
