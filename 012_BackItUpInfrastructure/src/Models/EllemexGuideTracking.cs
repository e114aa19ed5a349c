/*
 * Holds one guide-tracking record: four operation levels, a screen, an error code and two
 * messages.
 */
using BackItUp.Infrastructure.Interface;

namespace BackItUp.Infrastructure.Models
{
    public class EllemexGuideTracking : IEllemexGuideTracking
    {
        public int ContextError { get; set; }

        public int ContextOperationLevelFour { get; set; }

        public int ContextOperationLevelOne { get; set; }

        public int ContextOperationLevelThree { get; set; }

        public int ContextOperationLevelTwo { get; set; }

        public int ContextScreen { get; set; }

        public string ErrorMessage { get; set; }

        public string ExtraMessage { get; set; }

        public EllemexGuideTracking()
        {
        }

        /// <summary>
        /// Note the order of the last two arguments: the extra message comes before the error
        /// message.
        /// </summary>
        public EllemexGuideTracking(int level1, int level2, int level3, int level4, int screen, int error, string extraMsg, string errorMsg)
        {
            this.ContextOperationLevelOne = level1;
            this.ContextOperationLevelTwo = level2;
            this.ContextOperationLevelThree = level3;
            this.ContextOperationLevelFour = level4;
            this.ContextScreen = screen;
            this.ContextError = error;
            this.ExtraMessage = extraMsg;
            this.ErrorMessage = errorMsg;
        }

        /// <summary>
        /// Copies all eight values into a new instance, so later changes to the source do not
        /// affect the copy. A null source gives an empty instance with zero codes and null
        /// messages.
        /// </summary>
        public static IEllemexGuideTracking CreateFrom(IEllemexGuideTracking iEllemexGuideTracking)
        {
            if (iEllemexGuideTracking == null)
            {
                return new EllemexGuideTracking();
            }

            return new EllemexGuideTracking
            {
                ContextError = iEllemexGuideTracking.ContextError,
                ContextOperationLevelFour = iEllemexGuideTracking.ContextOperationLevelFour,
                ContextOperationLevelThree = iEllemexGuideTracking.ContextOperationLevelThree,
                ContextOperationLevelTwo = iEllemexGuideTracking.ContextOperationLevelTwo,
                ContextOperationLevelOne = iEllemexGuideTracking.ContextOperationLevelOne,
                ContextScreen = iEllemexGuideTracking.ContextScreen,
                ErrorMessage = iEllemexGuideTracking.ErrorMessage,
                ExtraMessage = iEllemexGuideTracking.ExtraMessage
            };
        }
    }
}
