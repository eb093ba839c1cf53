using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.ClientCommon;
using SurveyToGo.Pocket.ControlsV2;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.Server;
using SurveyToGo.WebServices.Services.Clients;
using Xunit;
using static SurveyToGo.Tests.TestSettings;

namespace SurveyToGo.Tests
{
    public class ClientTaskTests
    {
        static readonly string sDir = Path.Combine(Path.GetTempPath(), "ClientTaskTests_" + Guid.NewGuid().ToString("N"));

        static ClientTaskTests()
        {
            GenInfo.CreateDefaults();
            DBConnection.Init("Data Source=" + Path.Combine(sDir, "MainDB.sdf"));
        }

        [Fact]
        public void TaskListShowsItsGridAndBothFiltersWhereTheSurveyListWindowPutsIt()
        {
            using (TaskListShower shower = new TaskListShower())
            {
                new System.ComponentModel.ComponentResourceManager(typeof(SelectSurveyFormV2)).ApplyResources(shower, "taskList");
                TaskFilterGridView grid = (TaskFilterGridView)shower.Controls.Find("filterableDataGridView1", true)[0];
                grid.PerformLayout();
                Rectangle view = grid.View.Bounds;
                view.Offset(grid.Location);

                Assert.True(view.Height > 200);
                Assert.True(shower.ClientRectangle.Contains(view));
                Assert.True(shower.ClientRectangle.Contains(shower.Controls.Find("ddlSurveys", true)[0].Bounds));
                Assert.True(shower.ClientRectangle.Contains(shower.Controls.Find("ddlStatus", true)[0].Bounds));
            }
        }

        [Fact]
        public void TaskWithoutStatusIconPaintsAnEmptyCell()
        {
            DataTable tasks = new DataTable();
            tasks.Columns.Add(TaskListShower.eTasksColumn.StatusIcon.ToString(), typeof(Image));
            tasks.Columns.Add(TaskListShower.eTasksColumn.TaskName.ToString(), typeof(string));
            tasks.Rows.Add(null, "Accepted task");
            using (Form form = new Form())
            using (TaskFilterGridView grid = new TaskFilterGridView())
            {
                grid.Dock = DockStyle.Fill;
                form.Controls.Add(grid);
                form.Show();
                grid.SetData(tasks);

                // the cell is formatted (as for painting) as an image: Mono's image cell threw on DBNull
                Assert.IsAssignableFrom<Image>(Assert.Single(grid.View.Rows.Cast<DataGridViewRow>()).Cells[0].FormattedValue);
                using (Bitmap shot = new Bitmap(grid.Width, grid.Height))
                    grid.View.DrawToBitmap(shot, new Rectangle(Point.Empty, grid.View.Size));
            }
        }

        [Fact]
        public void TaskListScrolledToItsLastColumnsTakesTheNextFilter()
        {
            Func<int, DataTable> tasks = delegate(int inCount)
            {
                DataTable table = new DataTable();
                foreach (TaskListShower.eTasksColumn column in Enum.GetValues(typeof(TaskListShower.eTasksColumn)))
                    table.Columns.Add(column.ToString(), typeof(string));
                for (int i = 0; i < inCount; i++)
                    table.Rows.Add(table.Columns.Cast<DataColumn>().Select(c => (object)("Task " + i)).ToArray());
                return table;
            };
            using (Form form = new Form())
            using (TaskFilterGridView grid = new TaskFilterGridView())
            {
                grid.Dock = DockStyle.Fill;
                form.Controls.Add(grid);
                form.Show();
                grid.SetData(tasks(5));
                Application.DoEvents();

                // the user drags the grid's scroll bar to its last columns, then picks a status
                HScrollBar bar = grid.View.Controls.OfType<HScrollBar>().Single();
                bar.Value = bar.Maximum - bar.LargeChange;
                typeof(ScrollBar).GetMethod("OnScroll", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(bar, new object[] { new ScrollEventArgs(ScrollEventType.ThumbPosition, bar.Value) });
                grid.ClearAll();
                grid.SetData(tasks(2));
                Application.DoEvents();

                Assert.Equal(2, grid.View.Rows.Count);
            }
        }

        [Fact]
        public void AcceptCommentAndCancelOfATaskReachTheServersActionLog()
        {
            string serverDir = Path.Combine(sDir, "server-" + Guid.NewGuid().ToString("N"));
            int port;
            using (SoapHost host = StartServer(serverDir, new[] { new[] { "ann", "secret", "" } }, out port))
            {
                ConnectClients(port);

                // a task as the package sync brings it
                Guid surveyID = Guid.NewGuid();
                Task received = new Task();
                received.TaskID = 501;
                received.BatchID = 9;
                received.UserID = "ann";
                received.SurveyID = surveyID;
                received.Name = "Visit the bakery";
                received.DueDate = received.StartDate = received.CompleteDate = received.RecordUpdateDate = DateTime.Today;
                Tasks package = new Tasks();
                package.Add(received);
                DataSet packageDS = new DataSet();
                package.SaveToDataSet(ref packageDS);
                TaskMgr.Manager.Update(packageDS, new ItemRemovingInfo[0]);

                // accepted, commented and canceled with a reason, as the task window does it
                ResultsDAL.TaskFilter filter = new ResultsDAL.TaskFilter();
                filter.TaskIDs = new[] { 501 };
                Task task = TaskMgr.Manager.GetTasks(filter)[0];
                task.Status = eTaskStatus.Assigned;
                TaskMgr.Manager.UpdateTask(task);
                TaskCommentElemt comment = new TaskCommentElemt();
                comment.DateUTC = DateTime.UtcNow;
                comment.UserName = "ann";
                comment.CommentText = "Closed on Mondays";
                task.AddNewUserComment(comment);
                TaskMgr.Manager.UpdateTask(task);
                task.Status = eTaskStatus.Canceled;
                task.CancelText = "Shop moved away";
                TaskMgr.Manager.UpdateTask(task);

                Surveyor surveyor = new Surveyor("Ann", "Acme", "ann");
                Upload(surveyID, surveyor);

                string log = File.ReadAllText(Directory.GetFiles(Path.Combine(serverDir, "uploads", "actionlog"), "*.log").Single());
                string[] lines = Regex.Matches(log, "{[^{}]*TaskID\\[501\\][^{}]*}").Cast<Match>().Select(m => m.Value).ToArray();
                Assert.Contains(lines, l => l.Contains("\"Action\":" + (int)eSubjectLogAction.Task_MovedToUserTasks) && l.Contains("Status[Assigned]"));
                Assert.Contains(lines, l => l.Contains("\"Action\":" + (int)eSubjectLogAction.Task_CommentAdded) && l.Contains("Closed on Mondays"));
                Assert.Contains(lines, l => l.Contains("\"Action\":" + (int)eSubjectLogAction.Task_Canceled) && l.Contains("Shop moved away"));
            }
            Directory.Delete(serverDir, true);
        }

        [Fact]
        public void TaskWithEmptyCoordinatesShowsItsAddressOnTheMap()
        {
            DataTable tasks = new DataTable();
            tasks.Columns.Add("Latitude");
            tasks.Columns.Add("Longitude");
            tasks.Columns.Add("City");
            DataRow row = tasks.Rows.Add("", "", "Springfield");
            var known = new System.Collections.Generic.Dictionary<ePropKnownType, int>
                { { ePropKnownType.Latitude, 0 }, { ePropKnownType.Longitude, 1 }, { ePropKnownType.City, 2 } };

            Assert.Equal("http://maps.google.com/maps?q=Springfield", UILogic.Instance.GetTaskLocationQuery(known, null, row));
        }
    }
}
