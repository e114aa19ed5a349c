namespace Ellemex.License
{
    /// <summary>Product a licence or serial belongs to. Faces is another caller's name for the face recognition plug-in.</summary>
    public enum EllemexProductId
    {
        NST_PROD_UNKNOWN = 0,
        NPRODUCT_CUSTOM = 1,
        MediaHome = 2,
        TrialVideo = 3,
        NMO_PLUG_FACERECOGNITION = 4,
        Faces = NMO_PLUG_FACERECOGNITION,
        BluePrint = 5,
        BluePrintTrial = 6,
        BluePrintUpdate = 7,
        Blueray = 8,
        BundleCreations = 9,
        BundleTotalMedia = 10,
        CreationsOemAssistTrial = 11,
        ToastMic = 12,
        DemoToastMic = 13,
        HarddiskCreation = 14,
        HarddiskCreationUpdate = 15,
        TotalDemoUdl = 16,
        ELLEMEX_APPLICATION_KNOWHOW_22_INDEPENDENT = 17,
    }
}
