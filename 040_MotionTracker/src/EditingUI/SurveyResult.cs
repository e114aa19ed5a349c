/*
 * Outcome of a survey prompt, with None as the default zero value.
 */
namespace MotionTracker.EditingUI
{
    public enum SurveyResult
    {
        None,
        Declined,
        OpenedSurvey
    }
}
