using MediaController.PlayTo;
using Ellemex.License;

namespace Elnolin.Sdk.Helper
{
    public static class PlayToPermit
    {
        /// <summary>
        /// If the feature is licensed
        /// </summary>
        public static bool CanStream
        {
            // Each permit reads one licence limitation by numeric id, with the online product
            // server flag passed to the lookup.
            get { return LicenseHelper.GetLimitation((LicenseLimitationId)517, GetLimitation_Flag.Use_Online_Product_Server); }
        }
        
        /// <summary>
        /// If the feature is licensed 
        /// </summary>
        public static bool CanPlayTo
        {

            // Separate limitation id from CanStream, so playing to devices can be licensed
            // independently of streaming.
            get { return LicenseHelper.GetLimitation((LicenseLimitationId)536, GetLimitation_Flag.Use_Online_Product_Server); }
            
        }

        /// <summary>
        /// If the feature is licensed
        /// </summary>
        public static bool CanStreamSlideshow
        {

            // Slideshow streaming has its own id and is not implied by CanStream.
            get { return LicenseHelper.GetLimitation((LicenseLimitationId)537, GetLimitation_Flag.Use_Online_Product_Server); }

        }


        /// <summary>
        /// If at least one plugin is licensed and activated.
        /// </summary>
        public static bool IsMediaServerEnabled
        {
            // Unlike the properties above, this does not consult the licence directly; it reports
            // the state PlayToModel already holds.
            get { return PlayToModel.Instance.IsPlayToPossible; }
        }

        /// <summary>
        /// Temporarily disabled because of the order of plugin and license activation.
        /// </summary>
        public static bool IsTemporarilyDisabled
        {
            // Comes from PlayToModel as well, so it reflects that model's current state rather
            // than a new licence check.
            get { return PlayToModel.Instance.IsPlayToDisabledTemporarily; }
        }
    }
}
