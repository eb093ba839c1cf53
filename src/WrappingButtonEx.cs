/// <summary>
/// WrappingButton that also stores a backup text and an original width and height as plain values;
/// this class never reads or applies them.
/// </summary>
public class WrappingButtonEx : WrappingButton
{
	private string mTextBackup;
	private int mOriginalHeight;
	private int mOriginalWidth;

	public int OriginalHeight
	{
		get { return mOriginalHeight; }
		set { mOriginalHeight = value; }
	}

	public int OriginalWidth
	{
		get { return mOriginalWidth; }
		set { mOriginalWidth = value; }
	}

	public string TextBackup
	{
		get { return mTextBackup; }
		set { mTextBackup = value; }
	}

}
