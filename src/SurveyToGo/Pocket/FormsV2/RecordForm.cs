/*
 * Shows a modal recording dialog for one file path and reports whether audio was recorded and for
 * how long. ShowRecordForm saves the survey, builds the form and sets the auto-start flag before
 * ShowDialog, because the Load handler reads it; the close button stops recording and picks OK or
 * Cancel, and the duration is read only on OK.
 */
using System;
using System.Windows.Forms;

namespace SurveyToGo.Pocket.FormsV2
{
    public partial class RecordForm : Form
    {
        bool mStartRecording = false;

        static public bool ShowRecordForm(PocketSurvey inPocketSurvey, string inPath, bool inStartRecording, out long outDuration)
        {
            bool returnValue = false;
            // Stays -1 on Cancel or when any exception is caught below.
            outDuration = -1L;
            try
            {
                UILogic.SaveSurveyAndKeepOnRunning(inPocketSurvey, false, false, "Showing Record Form");

                using (RecordForm tRecordForm = new RecordForm(inPath))
                {
                    tRecordForm.soundRecControl1.SetPath(inPath);
                    tRecordForm.mStartRecording = inStartRecording;
                    if (tRecordForm.ShowDialog() == DialogResult.OK)
                    {
                        outDuration = tRecordForm.soundRecControl1.RecordedDuration;
                        returnValue = true;
                    }
                }
            }
            catch
            {}
            return returnValue;
        }

        private RecordForm(string inPath)
        {
            InitializeComponent();
            soundRecControl1.SetPath(inPath);
        }

        private void btnClose_Click_1(object sender, EventArgs e)
        {
            soundRecControl1.StopRecording();
            // OK only if the control reports a recording, so closing without one makes
            // ShowRecordForm return false.
            if (soundRecControl1.Recorded)
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
            Close();
        }

        private void RecordForm_Load(object sender, EventArgs e)
        {
            if (mStartRecording)
            {
                soundRecControl1.StratRecord();
            }
        }
    }
}
