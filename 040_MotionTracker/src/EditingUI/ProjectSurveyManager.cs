using MotionTracker.MTResources;
using SelleVan.Editing;
using System.Windows;

namespace MotionTracker.EditingUI
{
    public static class ProjectSurveyManager
    {
        /// <summary>
        /// Called after each export. Settings are saved on every path that changes a counter or
        /// flag.
        /// </summary>
        public static void TryShowAfterExport()
        {
            var config = EditingSolution.Configuration.Editing;

            // Check if survey is permanently disabled
            if (config.SurveyDisabled)
            {
                return;
            }

            // First time showing survey (Segment: on first export; Zone: on third export)
            if (!config.SurveyFirstShown)
            {
                if (EditingSolution.TrackingMethod == SelleVan.Common.TrackingMethod.SegmentMotion)
                {
                    // Segment tracking: always show on first export
                    SurveyResult result = ShowSurveyDialog();

                    config.SurveyFirstShown = true;
                    config.SurveyExportCounter = 0;

                    // Opening the survey counts as an answer, so no survey is shown again.
                    if (result == SurveyResult.OpenedSurvey)
                    {
                        config.SurveyDisabled = true;
                    }

                    EditingSolution.Configuration.Save();
                    return;
                }
                else
                {
                    // Zone tracking: increment counter and show on the 3rd export
                    config.SurveyExportCounter++;

                    if (config.SurveyExportCounter >= 3)
                    {
                        SurveyResult result = ShowSurveyDialog();

                        config.SurveyFirstShown = true;
                        config.SurveyExportCounter = 0;

                        if (result == SurveyResult.OpenedSurvey)
                        {
                            config.SurveyDisabled = true;
                        }
                    }

                    EditingSolution.Configuration.Save();
                    return;
                }
            }

            // Second time showing survey (after 10 more exports)
            if (!config.SurveySecondShown)
            {
                config.SurveyExportCounter++;

                if (config.SurveyExportCounter >= 10)
                {
                    // Ignore user's choice for second survey, always disable permanently
                    ShowSurveyDialog();

                    config.SurveySecondShown = true;
                    config.SurveyExportCounter = 0;
                    config.SurveyDisabled = true;
                }

                EditingSolution.Configuration.Save();
            }
        }

        private static SurveyResult ShowSurveyDialog()
        {
            var dialog = new SurveyDialog();
            dialog.ShowDialog();
            return dialog.Result;
        }
    }
}
