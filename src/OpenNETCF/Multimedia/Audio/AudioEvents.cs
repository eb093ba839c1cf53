/*
 * Delegate signatures for wave audio notifications: the finished callback carries an index,
 * question ID and iteration value, the others pass the sender.
 */
using System;
using SurveyToGo.ControlLib.Pocket;

namespace OpenNETCF.Multimedia.Audio
{
    public delegate void WaveFinishedHandler(int inIndex, int inQuestionID, string inIterationValue);
    public delegate void WaveDoneHandler(object sender, IntPtr wParam, IntPtr lParam);
    public delegate void WaveOpenHandler(object sender);
    public delegate void WaveCloseHandler(object sender);
}
