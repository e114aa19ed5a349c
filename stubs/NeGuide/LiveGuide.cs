// Stand-in for the native LiveGuide help panel: it keeps the context the program selects (four
// levels, a screen and an error value), answers it back, and tells the program when the guide
// is switched off.
using System;

namespace NeGuide
{
    public class LiveGuide
    {
        public delegate void UiCallback();

        // Levels 1-4, then the screen and the error value, in the order of the caller's
        // OperationLevelHelp (1-based).
        private readonly int[] levels = new int[6];
        private UiCallback uiCallback;
        private bool active;

        public void SetUICallback(UiCallback callback)
        {
            uiCallback = callback;
        }

        public void Select(int levelOne, int levelTwo, int levelThree, int levelFour, int contextScreen, int contextError, string screen = "", string error = "")
        {
            levels[0] = levelOne;
            levels[1] = levelTwo;
            levels[2] = levelThree;
            levels[3] = levelFour;
            levels[4] = contextScreen;
            levels[5] = contextError;
        }

        public void SelectBack(Enum level, int value)
        {
            levels[Index(level)] = value;
        }

        public int GetLevelValue(Enum level)
        {
            return levels[Index(level)];
        }

        public void EnableEllemexGuide(string appName, string version, string language, uint handleVal, string productType)
        {
            active = true;
        }

        public bool GetLiveGuideStatus()
        {
            return active;
        }

        public void InactiveEllemexGuide()
        {
            active = false;
            if (uiCallback != null)
            {
                uiCallback();
            }
        }

        private static int Index(Enum level)
        {
            return Convert.ToInt32(level) - 1;
        }
    }
}
