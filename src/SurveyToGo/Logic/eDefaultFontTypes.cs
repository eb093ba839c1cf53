/*
 * Default font targets: Question 0, Answer 1, Topic 2.
 */
namespace SurveyToGo.Logic
{
    public enum eDefaultFontTypes
    {
        Question = 0,
        Answer = 1,
        Topic = 2,
    }
}
