/*
 * Disposable drawable items: Measure reports a size, and Draw renders within a content size.
 */
using System;
using System.Drawing;

namespace SurveyToGo.ControlLib.Pocket
{
    public interface IDrawable : IDisposable
    {
        SizeF Measure();
        void Draw(Graphics g, SizeF contentSize);
    }
}
