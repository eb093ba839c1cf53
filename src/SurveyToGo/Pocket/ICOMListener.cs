/*
 * Receives open, close and data-received notifications for a serial port that is named by string.
 */
using System.Windows.Forms;
using SurveyToGo.PCQuestionsGUI;
using SurveyToGo.Pocket;
using System.IO.Ports;

namespace SurveyToGo.Pocket
{
    internal interface ICOMListener
    {
        void Open(string inPort);
        void Close(string inPort);
        void DataRecieved(string inPort, int inTotalCounter, bool inReading);
    }
}
