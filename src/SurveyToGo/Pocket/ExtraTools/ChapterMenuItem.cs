/*
 * A menu item for an ExecuteChapter that takes its text from the chapter's translated name unless
 * explicit text is given, and carries an IsGO flag fixed at construction.
 */
using System.Windows.Forms;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;

namespace SurveyToGo.Pocket.ExtraTools 
{
	public class ChapterMenuItem : ToolStripMenuItem 
	{
		private ExecuteChapter mChapter;
      private bool mIsGO;

		public ChapterMenuItem() 
		{
		}

		public ChapterMenuItem( ExecuteChapter inChapter, bool inIsGO ) : this ( inChapter, null, inIsGO)
		{
		}

		public ChapterMenuItem( ExecuteChapter inChapter, string inText, bool inIsGO ) 
		{
			mChapter = inChapter;
         mIsGO = inIsGO;
         
         // BuildItem runs first, so a non-null inText replaces the chapter name.
         BuildItem();
			
         if (inText != null )
				this.Text = inText;
      }


		public bool IsGO
		{
			get
			{
				return mIsGO;
			}
		}
        /// <summary>
        /// Reads through mChapter, so a chapter must have been set by a constructor or the setter;
        /// the parameterless constructor sets none.
        /// </summary>
        public SurveyToGo.Logic.Chapter Chapter
		{
			get
			{
				return mChapter.LogicChapter;
			}
		}

		public SurveyToGo.ExecuteEngines.ExecuteChapter ExecuteChapter
		{
			get
			{
				return mChapter;
			}
			set
			{
				// Replacing the chapter does not update Text.
				mChapter = value;
			}
		}

		protected void BuildItem()
		{
			// Set the text on the menu item.
         this.Text = mChapter.LogicChapter.TranslateName;
		}

	}
}
