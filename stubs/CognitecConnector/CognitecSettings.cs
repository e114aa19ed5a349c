// Stand-in for the face engine's settings object (CognitecConnector COM library).
namespace CognitecConnector
{
    public interface CognitecSettings
    {
        /// <summary>Smallest distance between the eyes, in pixels, of a face that is reported.</summary>
        double MinEyeDistance { get; set; }

        /// <summary>Largest distance between the eyes, in pixels; 0 or less means no limit.</summary>
        double MaxEyeDistance { get; set; }

        double FaceMatchScore { get; set; }
    }

    public class CognitecSettingsClass : CognitecSettings
    {
        public double MinEyeDistance { get; set; }

        public double MaxEyeDistance { get; set; }

        public double FaceMatchScore { get; set; }
    }
}
