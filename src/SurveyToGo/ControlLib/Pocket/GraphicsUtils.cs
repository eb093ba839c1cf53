namespace SurveyToGo.ControlLib.Pocket
{
	/// <summary>
	/// Summary description for GraphicsUtils.
	/// </summary>
	public static class GraphicsUtils
	{
        /// <summary>
        /// Scales about the point (inX, inY): move it to the origin, scale, then move back.
        /// Appending keeps that order after any transform already on the canvas.
        /// </summary>
        public static void ScaleAround(System.Drawing.Graphics inCanvas, float inXScale, float inYScale, float inX, float inY)
        {
            // remember that the transform order must be 'reversed' since the actual rendering pipeline
            // consists of a series of transform matricies, ie. new_transform = current_transform * trans_params
            inCanvas.TranslateTransform(-inX, -inY, System.Drawing.Drawing2D.MatrixOrder.Append);
            inCanvas.ScaleTransform(inXScale, inYScale, System.Drawing.Drawing2D.MatrixOrder.Append);
            inCanvas.TranslateTransform(inX, inY, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
        /// <summary>
        /// Moves the path in place; a zero offset skips building the matrix.
        /// </summary>
        public static void TranslatePath(System.Drawing.Drawing2D.GraphicsPath path, float dx, float dy)
        {
            if (dx != 0.0 || dy != 0.0)
            {
                using (System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix())
                {
                    m.Translate(dx, dy);
                    path.Transform(m);
                }
            }
        }
	}
}
