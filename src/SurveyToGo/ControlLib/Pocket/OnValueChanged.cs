/*
 * Callback signature that reports a changed value as a float.
 */
namespace SurveyToGo.ControlLib.Pocket
{
    public delegate void OnValueChanged(float value);
}
