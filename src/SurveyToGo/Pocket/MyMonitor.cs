/*
 * Adds to FileSystemWatcher a Tag property that stores any caller-supplied object.
 */
using System.IO;
using System.Windows.Forms;
 
namespace SurveyToGo.Pocket
{
    public class MyMonitor:FileSystemWatcher
    {
		
		private object mTag;
		public object Tag
		{
			get{return mTag;}
			set{mTag = value;}
		}
		
		public MyMonitor():base()
        {

        }		

    }
}
