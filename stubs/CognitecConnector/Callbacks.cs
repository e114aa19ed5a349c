// Stand-in for the callback interfaces of the face engine's COM connector (CognitecConnector).
using System.Runtime.InteropServices.ComTypes;

namespace CognitecConnector
{
    /// <summary>Receives each face found: its name, its thumbnail as a JPEG stream, its template and its box in the photo.</summary>
    public interface ICognitecFrSDKFaceDetectedToStreamCallback
    {
        void OnFaceDetected(string faceName, IStream faceStream, byte[] pFaceFIR, double posX, double posY, int width, int height);
    }

    /// <summary>Gives the name under which a found face is stored.</summary>
    public interface ICognitecConnectorGetFaceNameCallback
    {
        string GetFaceName();
    }
}
