/*
 * Shared layout sizes for all answer or topic views of one question, so that their text, image and
 * glyph columns line up. The constructor turns the feature on only when the question enables
 * advanced alignment and advanced rendering and is not rendered as max-diff. It then decodes the
 * alignments from ImageTextProps and mirrors left and right for RTL. Views register through
 * AddView. HandleViews takes the largest sizes across them, has every view align itself, measures
 * again, and aligns once more. Enabled needs both the question's flag and mEnabled, which
 * HandleViews sets and Clean clears.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;
using HtmlRenderer;
using System.Collections.Generic;

namespace SurveyToGo.Pocket
{
	public class ForceParams
	{
		public ContentAlignment TextAlign;
		public ContentAlignment ImageAlign;
		public int ImageWidth;
		public int ImageHeight;
		public int TextWidth;
		public int TextHeight;
		public int GlyphWidth;
		public int GlyphHeight;
		public eTextImageRelation TextImageRelation = eTextImageRelation.Overlay;
		/// <summary>
		/// Used only to reach the engine for emulator messages in HandleViews.
		/// </summary>
		internal ExecuteQuestion mQuestion;

		/// <summary>
		/// Created only when the question enables the feature, and null otherwise. AddView and
		/// HandleViews check mEnabledByQuestion before using it, and Clean checks for null.
		/// </summary>
		private List<AdvancedLabel> Views;
		private bool mEnabledByQuestion;
		private bool mEnabled;

		/// <summary>
		/// Clears the views and sizes and turns mEnabled off. The alignments and mEnabledByQuestion
		/// stay, so HandleViews must run again before Enabled is true.
		/// </summary>
		public void Clean()
		{
			if (Views != null)
			{
				Views.Clear();
			}

			ImageWidth = 0;
			ImageHeight = 0;
			TextWidth = 0;
			TextHeight = 0;
			GlyphWidth = 0;
			GlyphHeight = 0;
			mEnabled = false;
		}

		public ForceParams(ExecuteQuestion inQuestion)
		{
			mQuestion = inQuestion;
			
			if (inQuestion.LogicQuestion.EffectiveUseAdvancedAnswerTopicAlignment &&
					inQuestion.LogicQuestion.EffectiveUseAdvancedRenderingMode &&
					!inQuestion.LogicQuestion.EffectiveRenderAsMaxDiff)
			{
				mEnabledByQuestion = true;

				int imageProps = inQuestion.LogicQuestion.ImageTextProps;
				ImageAlign = (ContentAlignment)Logic.Utils.GetImageAlign(imageProps);
				TextAlign = (ContentAlignment)Logic.Utils.GetTextAlign(imageProps);
				TextImageRelation = (eTextImageRelation)Logic.Utils.GetTextImageRelation(imageProps);

				Views = new List<AdvancedLabel>();

				// In RTL, left and right are swapped; for example, TopLeft becomes TopRight. The
				// three Center values stay the same.
				if (inQuestion.RTL)
				{
					switch (ImageAlign)
					{
						case ContentAlignment.BottomLeft:
							ImageAlign = ContentAlignment.BottomRight;
							break;
						case ContentAlignment.BottomRight:
							ImageAlign = ContentAlignment.BottomLeft;
							break;
						case ContentAlignment.MiddleLeft:
							ImageAlign = ContentAlignment.MiddleRight;
							break;
						case ContentAlignment.MiddleRight:
							ImageAlign = ContentAlignment.MiddleLeft;
							break;
						case ContentAlignment.TopLeft:
							ImageAlign = ContentAlignment.TopRight;
							break;
						case ContentAlignment.TopRight:
							ImageAlign = ContentAlignment.TopLeft;
							break;
					}
				}
			}
		}

		public bool Enabled
		{
			// False until HandleViews runs, and always false when the question did not enable the
			// feature.
			get { return mEnabled && mEnabledByQuestion; }
			set { mEnabled = value; }
		}

		public void AddView(AdvancedLabel btn)
		{
			if (mEnabledByQuestion)
			{
				Views.Add(btn);
			}
		}

		public void HandleViews()
		{
			if (mEnabledByQuestion)
			{
				// Resets all maxima, so each call measures the current views from scratch.
				TextWidth = 0;
				TextHeight = 0;
				ImageWidth = 0;
				ImageHeight = 0;
				GlyphWidth = 0;
				GlyphHeight = 0;

				foreach (AdvancedLabel av in Views)
				{
					if (av.Image != null)
					{
						ImageWidth = Math.Max(ImageWidth, av.Image.Width);
						ImageHeight = Math.Max(ImageHeight, av.Image.Height);
					}

					GlyphWidth = Math.Max(GlyphWidth, av.GlyphSize.Width);
					GlyphHeight = Math.Max(GlyphHeight, av.GlyphSize.Height);
				}


				// Set before the views are aligned, so Enabled already reads true during the
				// AlignItems calls that follow.
				mEnabled = true;

				foreach (AdvancedLabel av in Views)
				{
					av.AlignItems(true);
				}

				foreach (AdvancedLabel av in Views)
				{
					// Each width is capped at the view's maximum width minus its glyph. For
					// example, label 300, MaximumSize.Width 250 and glyph 20 give
					// min(300,230)=230, and the largest such value over all views is kept.
					TextWidth = Math.Max(TextWidth, Math.Min(av.Label.Width, av.MaximumSize.Width - av.GlyphSize.Width));
					TextHeight = Math.Max(TextHeight, av.Label.Height);
					if (av.Image != null)
					{
						ImageWidth = Math.Max(ImageWidth, Math.Min(av.Image.Width, av.MaximumSize.Width - av.GlyphSize.Width));
						ImageHeight = Math.Max(ImageHeight, av.Image.Height);
					}
				}

				// The second pass aligns against the final maxima measured after the first layout.
				foreach (AdvancedLabel av in Views)
				{
					av.AlignItems(true);
				}

				// Zero text size after layout means nothing can show. The message tells an empty
				// view list apart from text that did not fit.
				if (TextWidth == 0 && TextHeight == 0)
				{
					if (mQuestion != null && mQuestion.Engine != null)
					{
						if (Views != null && Views.Count == 0)
						{
							mQuestion.Engine.DoEmulatorMessage("No Answers/Topics to show");
						}
						else
						{
							mQuestion.Engine.DoEmulatorMessage("Text of Answers/Topics of this question, will not show due to space constraints");
						}
					}
				}
			}
		}

		/// <summary>
		/// Each number is right-aligned in three characters, for example "Text[230x 18]".
		/// </summary>
		public override string ToString()
		{
			return string.Format("ForceParams: Text[{0,3}x{1,3}], Image[{2,3}x{3,3}], Glyph[{4,3}x{5,3}]", TextWidth, TextHeight, ImageWidth, ImageHeight, GlyphWidth, GlyphHeight);
		}
	}
}
