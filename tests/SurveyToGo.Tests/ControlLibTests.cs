using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using CalteRix.Windows.MACUI;
using SurveyToGo.ControlLib;
using SurveyToGo.ControlLib.Pocket;
using cswavrec;
using Xunit;

namespace SurveyToGo.Tests
{
    // 002: the control library's number boxes, rank list, track bar, grid filter and sound control.
    public class ControlLibTests
    {
        [Fact]
        public void NumericBoxTakesKeypadInputAndKeepsValueInRange()
        {
            using (NumericTextBox lBox = new NumericTextBox(false))
            using (NumericInputPanel lPanel = new NumericInputPanel(false))
            {
                int lChanges = 0;
                lBox.ValueChanged += delegate { lChanges++; };
                lBox.NumericPanel = lPanel;
                lPanel.Text = "42";
                Assert.Equal("42", lBox.Text);
                Assert.Equal(42m, lBox.Value);
                Assert.True(lChanges > 0);

                lBox.Minimum = 0;
                lBox.Maximum = 100;
                lBox.Value = 250;
                Assert.Equal(100m, lBox.Value);
                Assert.Equal("100", lPanel.Text);
            }
        }

        [Fact]
        public void NumericPanelTogglesTheSignOfAPartEntry()
        {
            string lPoint = ControlUtil.sDecimalPointSign;
            using (NumericInputPanel lPanel = new NumericInputPanel(false))
            {
                lPanel.ClearOnNextInput = false;
                lPanel.Text = "-" + lPoint;
                // The keypad's +/- key.
                typeof(System.Windows.Forms.Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(lPanel, new object[] { new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Subtract) });
                Assert.Equal(lPoint, lPanel.Text);

                lPanel.Text = "-";
                lPanel.AllowNegative = false;
                Assert.Equal("", lPanel.Text);
            }
        }

        [Fact]
        public void NumberKindsOfTheScreensAcceptTheirNumbers()
        {
            string lSep = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
            using (SPNumEdit lBox = new SPNumEdit(false))
            {
                lBox.InputType = eSPNumEditType.Dec;
                lBox.Text = "12" + lSep + "5";
                Assert.Equal(string.Empty, lBox.Text);
                lBox.Text = "12";
                Assert.Equal("12", lBox.Text);

                lBox.InputType = eSPNumEditType.DecComma;
                lBox.Text = "12" + lSep + "5";
                Assert.Equal(12.5m, lBox.Value);

                lBox.InputType = eSPNumEditType.NegativeInteger;
                lBox.Text = "-7";
                Assert.Equal(-7m, lBox.Value);
            }
        }

        private class TappedBar : RangeBar
        {
            public TappedBar() : base(SystemFonts.DefaultFont) { }
            public void Tap(int x, int y)
            {
                OnMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0));
                OnMouseUp(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0));
            }
        }

        [Fact]
        public void SliderKeepsTheTickATapChose()
        {
            using (TappedBar lBar = new TappedBar())
            {
                lBar.setRangeBarEnabled(false);
                lBar.Size = new Size(300, 60);
                lBar.setSeekPinByIndex(0);

                lBar.Tap(lBar.Width - 1, 40);

                Assert.Equal(lBar.getTickCount() - 1, lBar.getRightIndex());
            }
        }

        [Fact]
        public void ChoiceBoxesSizeToANewCaption()
        {
            using (WrappingCheckBox lCheck = new WrappingCheckBox())
            using (WrappingRadioButton lRadio = new WrappingRadioButton())
            {
                foreach (System.Windows.Forms.ButtonBase lBox in new System.Windows.Forms.ButtonBase[] { lCheck, lRadio })
                {
                    lBox.MaximumSize = new Size(2000, 0);
                    lBox.Text = "Yes";
                    int lShort = lBox.GetPreferredSize(Size.Empty).Width;
                    lBox.Text = "Yes, and I would like to hear more about it";
                    Assert.True(lBox.GetPreferredSize(Size.Empty).Width > lShort);
                }
            }
        }

        [Fact]
        public void RankListGivesIdsInRankOrderAndClears()
        {
            using (ListViewRating lRating = new ListViewRating())
            {
                lRating.AddItemChecked("b", 20, false);
                lRating.AddItemChecked("a", 10, false);
                lRating.AddItem("c", 30, false);
                Assert.Equal(new[] { 20, 10 }, lRating.Tags);

                bool lChanged = false;
                lRating.OrderChange += delegate { lChanged = true; };
                lRating.ClearChecked();
                Assert.Empty(lRating.Tags);
                Assert.True(lChanged);
            }
        }

        [Fact]
        public void TrackBarClampsValueAndReportsOnlyChanges()
        {
            using (MACTrackBar lBar = new MACTrackBar())
            {
                List<decimal> lReported = new List<decimal>();
                lBar.ValueChanged += (s, v) => lReported.Add(v);
                lBar.Minimum = 1;
                lBar.Maximum = 5;
                lBar.Value = 9;
                lBar.Value = 5;
                Assert.Equal(5, lBar.Value);
                Assert.Equal(new List<decimal> { 1, 5 }, lReported);
            }
        }

        [Fact]
        public void GridFilterMatchesQuotedTextNumbersAndBlanks()
        {
            DataTable lTable = new DataTable();
            lTable.Columns.Add("Name", typeof(string));
            lTable.Columns.Add("Age", typeof(decimal));
            lTable.Rows.Add("O'Brien", 30.5m);
            lTable.Rows.Add("Smith", 40m);
            lTable.Rows.Add(DBNull.Value, 30.5m);
            DataView lView = new DataView(lTable);

            lView.RowFilter = DataGridViewAutoFilterColumnHeaderCell.BuildFilter("Name", "O'Brien");
            Assert.Equal(1, lView.Count);
            lView.RowFilter = DataGridViewAutoFilterColumnHeaderCell.BuildFilter("Age", 30.5m);
            Assert.Equal(2, lView.Count);
            lView.RowFilter = DataGridViewAutoFilterColumnHeaderCell.BuildFilter("Name", DBNull.Value);
            Assert.Equal(1, lView.Count);
        }

        [Fact]
        public void SoundControlPlaysTheRecordingToItsEnd()
        {
            // A fifth of a second of 8 kHz 8-bit mono silence.
            string lPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".wav");
            using (BinaryWriter lWriter = new BinaryWriter(File.Create(lPath)))
            {
                byte[] lData = new byte[1600];
                lWriter.Write("RIFF".ToCharArray()); lWriter.Write(36 + lData.Length); lWriter.Write("WAVE".ToCharArray());
                lWriter.Write("fmt ".ToCharArray()); lWriter.Write(16); lWriter.Write((short)1); lWriter.Write((short)1);
                lWriter.Write(8000); lWriter.Write(8000); lWriter.Write((short)1); lWriter.Write((short)8);
                lWriter.Write("data".ToCharArray()); lWriter.Write(lData.Length); lWriter.Write(lData);
            }
            try
            {
                using (SoundRecControl lControl = new SoundRecControl(false))
                {
                    lControl.SetPath(lPath);
                    lControl.Play();
                    Assert.Equal(SoundRecControl.eRecorderState.Playing, lControl.State);
                    // The end is posted to the control's thread: run its messages while waiting.
                    for (int i = 0; i < 50 && lControl.State != SoundRecControl.eRecorderState.Stopped; i++)
                    {
                        Thread.Sleep(100);
                        System.Windows.Forms.Application.DoEvents();
                    }
                    Assert.Equal(SoundRecControl.eRecorderState.Stopped, lControl.State);
                }
            }
            finally
            {
                File.Delete(lPath);
            }
        }

        [Fact]
        public void SoundControlThatCannotStartLeavesOtherRecordersFree()
        {
            string lPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "rec.wav");
            try
            {
                using (SoundRecControl lControl = new SoundRecControl(true))
                {
                    lControl.SetPath(lPath);
                    Assert.ThrowsAny<Exception>(() => lControl.StratRecord());
                }
                string lReason;
                Assert.True(RecordingManager.Instance.CanActivate(eRecorders.AddAttachmentRecorder, true, out lReason), lReason);
            }
            finally
            {
                RecordingManager.Instance.ClearRecorder(false);
            }
        }

        [Fact]
        public void AlignedRectangleSitsWhereAsked()
        {
            Rectangle lBounds = new Rectangle(10, 20, 100, 50);
            Assert.Equal(new Rectangle(50, 40, 20, 10), ControlUtil.GetAlignedRectangle(lBounds, 20, 10, MyContentAlignment.MiddleCenter));
            Assert.Equal(new Rectangle(90, 60, 20, 10), ControlUtil.GetAlignedRectangle(lBounds, 20, 10, MyContentAlignment.BottomRight));
        }
    }
}
