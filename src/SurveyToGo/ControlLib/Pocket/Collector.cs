using System.Windows.Forms;
using System.Diagnostics;
using CalteRix.Windows.MACUI;

namespace SurveyToGo.ControlLib.Pocket
{
	public class Collector
	{

		public static MACTrackBar Create(MACTrackBar inParam)
		{
#if DEBUG
			Collector.Collect(inParam);
#endif
			return inParam;
		}

		public static T Create<T>(T inParam) where T: Control
		{
#if DEBUG
			Collector.Collect(inParam);
#endif
			return inParam;
		}


		public static System.Windows.Forms.ListView Create(System.Windows.Forms.ListView inParam)
		{
#if DEBUG
			Collector.Collect(inParam);
#endif
			return inParam;
		}

		public static SPNumEdit Create(SPNumEdit inParam)
		{
#if DEBUG
			Collector.Collect(inParam);
#endif
			return inParam;
		}

		public static WrappingLabel Create(WrappingLabel inParam)
		{
#if DEBUG
			Collector.Collect(inParam);
#endif
			return inParam;
		}

		public static System.Windows.Forms.Label Create(System.Windows.Forms.Label inParam)
		{
#if DEBUG
			Collector.Collect(inParam);
#endif
			return inParam;
		}

		public static ImageButton Create(ImageButton inParam)
		{
#if DEBUG
			Collector.Collect(inParam);
#endif
			return inParam;
		}

		public static System.Windows.Forms.LinkLabel Create(System.Windows.Forms.LinkLabel inParam)
		{
#if DEBUG
			Collector.Collect(inParam);
#endif
			return inParam;
		}

		public static System.Windows.Forms.Panel Create(System.Windows.Forms.Panel inParam)
		{
#if DEBUG
			Collector.Collect(inParam);
#endif
			return inParam;
		}

		public static System.Windows.Forms.ComboBox Create(System.Windows.Forms.ComboBox inParam)
		{
#if DEBUG
			Collector.Collect(inParam);
#endif
			return inParam;
		}

		public static System.Windows.Forms.CheckBox Create(System.Windows.Forms.CheckBox inParam)
		{
			Collect(inParam);
			return inParam;
		}

		public static WrappingRadioButton Create(WrappingRadioButton inParam)
		{
			Collect(inParam);
			return inParam;
		}
		

		public static WrappingButton Create(WrappingButton inParam)
		{
			Collect(inParam);
			return inParam;
		}

		public static FlowLayoutPanel Create(FlowLayoutPanel inFlow)
		{
			Collect(inFlow);
			return inFlow;
		}


		public static WrappingCheckBox Create(WrappingCheckBox inParam)
		{
			Collect(inParam);
			return inParam;
		}

		public static System.Windows.Forms.Button Create(System.Windows.Forms.Button inParam)
		{
			Collect(inParam);
			return inParam;
		}

		public static System.Windows.Forms.RadioButton Create(System.Windows.Forms.RadioButton inParam)
		{
			Collect(inParam);
			return inParam;
		}

		public static System.Windows.Forms.TextBox Create(System.Windows.Forms.TextBox inParam)
		{
			Collect(inParam);
			return inParam;
		}

        public static System.Windows.Forms.RichTextBox Create(System.Windows.Forms.RichTextBox inParam)
        {
            Collect(inParam);
            return inParam;
        }

		public static AutoCompleteTextBox Create(AutoCompleteTextBox inParam)
		{
			Collect(inParam);
			return inParam;
		}

		public static System.Windows.Forms.ListBox Create(System.Windows.Forms.ListBox inParam)
		{
			Collect(inParam);
			return inParam;
		}

        public static System.Windows.Forms.CheckedListBox Create(System.Windows.Forms.CheckedListBox inParam)
        {
            Collect(inParam);
            return inParam;
        }


        public static NumericInputPanel Create(NumericInputPanel inParam)
        {
            Collect(inParam);
            return inParam;
        }

        public static NumericTextBox Create(NumericTextBox inParam)
        {
            Collect(inParam);
            return inParam;
        }

        public static Control Create(Control inParam)
        {
            Collect(inParam);
            return inParam;
        }


        public static LorbenixButton Create(LorbenixButton inBtn)
        {
#if DEBUG
            Collector.Collect(inBtn);
#endif
            return inBtn;
        }

		[Conditional("DEBUG")]
		protected static void Collect(Control inControl)
		{
		}	
	}
}
