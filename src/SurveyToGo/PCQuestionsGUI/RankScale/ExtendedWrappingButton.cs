/*
 * A button that carries an IAnswer topic; when it is placed inside a TopicsDropControl it copies
 * that control's answer into its Tag object, so the tag tracks which drop target holds it.
 */
using System;
using System.Windows.Forms;
using HtmlRenderer;
using SurveyToGo.Logic;
using SurveyToGo.Pocket.Questions.HelperClasses;

namespace SurveyToGo.PCQuestionsGUI.RankScale
{
    public class ExtendedWrappingButton : WrappingButtonEx, IButtonBase, IControl
    {
        private IAnswer mTopic;

        public IAnswer Topic
        {
            get { return this.mTopic; }
            set { this.mTopic = value; }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // Removal (a null parent) or any parent that is not a TopicsDropControl leaves the
            // tag's answer unchanged.
            if (this.Parent != null)
            {
                TopicsDropControl dropControl = this.Parent as TopicsDropControl;
                if (dropControl != null)
                {
                    (this.Tag as Tag).Answer = (Answer)dropControl.Answer;
                }
            }
        }
    }
}
