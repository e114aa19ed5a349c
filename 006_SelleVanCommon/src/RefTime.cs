using System;

namespace SelleVan.Common
{
    /// <summary>
    /// Reference time: 100 ns units, 10,000,000 per second (the same units as DorleRex.Helper.RefTime).
    /// </summary>
    public static class RefTime
    {
        public const long Units = 10000000;

        /// <summary>
        /// Rounded to the nearest frame.
        /// </summary>
        public static long DurationToFrameCount(long duration, double frameRate)
        {
            return (long)Math.Round(duration * frameRate / Units);
        }

        public static long FrameCountToDuration(long framecount, double frameRate)
        {
            return (long)(framecount / frameRate * Units);
        }

        private class Level
        {
            public int dwMaxMBPS;
            public int dwMaxFS;
            public int dwMaxBR;
            public uint defaultBR;
            public uint suggestBR;

            public Level(int dwMaxMBPSVal, int dwMaxFSVal, int dwMaxBRVal, uint defaultBRVal, uint suggestBRVal)
            {
                dwMaxMBPS = dwMaxMBPSVal;
                dwMaxFS = dwMaxFSVal;
                dwMaxBR = dwMaxBRVal;
                defaultBR = defaultBRVal;
                suggestBR = suggestBRVal;
            }
        }

        //variable naming convention is from UX
        private static Level[] CAVClevelConstraints = new[]
        {
            /*  level    levelidc dwMaxMBPS  MaxFS     MaxBR       default bitrate   suggested bitrate    */
            /*   "1",      10,     1485,     99     ,  64000 ,   32000      ,     8000     ,*/
            new Level( 1485   ,     99      ,   64000 ,   32000     ,     8000      ),/*   "1b",     11,     1485,     99     , 128000 ,   64000      ,    16000     ,*/
            new Level( 1485   ,     99      ,  128000 ,   64000     ,    16000      ),/*   "1.1",    11,     3000,    396     , 192000 ,   98000      ,    24000     ,*/
            new Level( 3000   ,    396      ,  192000 ,   98000     ,    24000      ),/*   "1.2",    12,     6000,    396     , 384000 ,  192000      ,    43000     ,*/
            new Level( 6000   ,    396      ,  384000 ,  192000     ,    43000      ),/*   "1.3",    13,    11880,    396     , 768000 ,  396000      ,    96000     ,*/
            new Level(11880   ,    396      ,  768000 ,  396000     ,    96000      ),/*   "2"  ,    20,    11880,    396     ,2000000 , 1000000      ,   250000     ,*/
            new Level(11880   ,    396      , 2000000 , 1000000     ,   250000      ),/*   "2.1",    21,    19800,    792     ,4000000 , 2000000      ,   500000     ,*/
            new Level(19800   ,    792      , 4000000 , 2000000     ,   500000      ),/*   "2.2",    22,    20250,   1620     ,4000000 , 2000000      ,   500000     ,*/
            new Level(20250   ,   1620      , 4000000 , 2000000     ,   500000      ),/*   "3"  ,    30,    40500,   1620     ,10000000 , 5000000      ,  1000000     ,*/
            new Level(40500   ,   1620      ,10000000 , 5000000     ,  1000000      ),/*   "3.1",    31,   108000,   3600     ,14000000 , 7000000      ,  1000000     ,*/
            new Level(108000  ,   3600      ,14000000 , 7000000     ,  1000000      ),/*   "3.2",    32,   216000,   5120     ,20000000 ,10000000      ,  1000000     ,*/
            new Level(216000  ,   5120      ,20000000 ,10000000     ,  1000000      ),/*   "4"  ,    40,   245760,   8192     ,20000000 ,10000000      ,  1000000     ,*/
            new Level(245760  ,   8192      ,20000000 ,10000000     ,  1000000      ),/*  "4.1" ,    41,   245760,   8192     ,50000000 ,15000000      ,  1000000     ,*/
            new Level(245760  ,   8192      ,50000000 ,15000000     ,  1000000      ),/*   "4.2",    42,   522240,   8704     ,50000000 ,25000000      ,  1000000     ,*/
            new Level(522240  ,   8704      ,50000000 ,25000000     ,  1000000      ),/*   "5"  ,    50,   589824,  22080     ,135000000,45000000      ,  1000000     ,*/
            new Level(589824  ,  22080      ,135000000,45000000     ,  1000000      ),/* "5.1" ,    51,   983040,  36864     ,240000000,60000000      ,  1000000     ,*/
            new Level(983040  ,  36864      ,240000000,60000000     ,  1000000      ),/*   "5.2",    52,  2073600,  36864     ,240000000,80000000      ,  1000000     ,*/
            new Level(2073600 ,  36864      ,240000000,80000000     ,  1000000      ),/*   "6"  ,    60,  4177920, 139264     ,240000000,100000000     ,  1000000     ,*/
            new Level(4177920 , 139264      ,240000000,100000000    ,  1000000      ),/*  "6.1" ,    61,  8355840, 139264     ,480000000,120000000     ,  1000000     ,*/
            new Level(8355840 , 139264      ,480000000,120000000    ,  1000000      ),/*   "6.2",    62, 16711680, 139264     ,800000000,200000000     ,  1000000     ,*/
            new Level(16711680, 139264      ,800000000,200000000    ,  1000000      ),
        };

        //variable naming convention is from UX
        private static Level[] CHEVClevelConstraints = new[]
        {
            /*  level    levelidc dwMaxMBPS  MaxFS     MaxBR       default bitrate   suggested bitrate    */
            /*   "1",      10,     2160,    144     ,  128000,       64000    ,       16000     ,*/
            new Level( 2160    ,   144      ,  128000,       64000    ,       16000      ),
            /*   "2",      20,    14400,    480     , 1500000,      750000    ,      180000     ,*/
            new Level(14400    ,   480      , 1500000,      750000    ,      180000      ),
            /*   "2.1",    21,    28800,    960     , 3000000,     1500000    ,      370000     ,*/
            new Level(28800    ,   960      , 3000000,     1500000    ,      370000      ),
            /*   "3",      30,    64800,   2160     , 6000000,     3000000    ,     1000000     ,*/
            new Level(64800    ,  2160      , 6000000,     3000000    ,     1000000      ),
            /*   "3.1",    31,   129600,   3840     ,10000000,     5000000    ,     1000000     ,*/
            new Level(129600   ,  3840      ,10000000,     5000000    ,     1000000      ),
            /*   "4",      40,   261120,   8704     ,12000000,     6000000    ,     1000000     ,*/
            new Level(261120   ,  8704      ,12000000,     6000000    ,     1000000      ),
            /*   "4.1",    41,   522240,   8704     ,20000000,    10000000    ,     1000000     ,*/
            new Level(522240   ,  8704      ,20000000,    10000000    ,     1000000      ),
            /*   "5",      50,  1044480,  34816     ,25000000,    12000000    ,     1000000     ,*/
            new Level(1044480  , 34816      ,25000000,    12000000    ,     1000000      ),
            /*   "5.1",    51,  2088960,  34816     ,40000000,    20000000    ,     1000000     ,*/
            new Level(2088960  , 34816      ,40000000,    20000000    ,     1000000      ),
            /*   "5.2",    52,  4177920,  34816     ,120000000,   30000000   ,     1000000     ,*/
            new Level(4177920  , 34816      ,120000000,   30000000    ,     1000000      ),
            /*   "6",      60,  4177920, 139264     ,120000000,   40000000   ,     1000000     ,*/
            new Level(4177920  ,139264      ,120000000,   40000000    ,     1000000      ),
            /*   "6.1",    61,  8355840, 139264     ,240000000,   60000000   ,     1000000     ,*/
            new Level(8355840  ,139264      ,240000000,   60000000    ,     1000000      ),
            /*   "6.2",    62, 16711680, 139264     ,240000000,  120000000   ,     1000000     ,*/
            new Level(16711680 ,139264      ,240000000,  120000000    ,     1000000      ),
        };

        //variable naming convention is from UX
        /// <summary>
        /// Get default profile bitrate from profile resolution and FPS. The bitrate setting should match the selected profile resolution and FPS, e.g. 1080P and 30 FPS.
        /// </summary>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        /// <param name="frameRate_numerator">numerator of FPS</param>
        /// <param name="frameRate_denomerator">denomerator of FPS</param>
        /// <param name="bitrateMaxDefault">out parameter, default bitrate</param>
        /// <param name="bitrateMax">out parameter, maximum bitrate</param>
        /// <param name="suggestBitrate">out parameter, suggest bitrate</param>
        /// <param name="codecID">Codec ID: AVC codec is 0; HEVC is 2</param>
        /// <summary>
        /// The default, maximum and suggested bitrates (bit/s) for a size and frame rate: those of
        /// the first H.264 (codecID 0) or HEVC (any other codecID) level whose frame size and
        /// macroblock rate limits fit; all 0 when none fits. The same tables and rule as
        /// DorleRex.Helper.RefTime.
        /// </summary>
        public static void GetDefaultProfileBitrate(int width, int height, int frameRate_numerator, int frameRate_denomerator,
            ref long bitrateMaxDefault, ref long bitrateMax, ref long suggestBitrate, int codecID = 0)
        {
            //find the matched level constraint according to custom profile
            //in most cases, 1080p-30 will match level 4.0
            int matchedIndex = -1;

            if (codecID == 0)
            {
                // Sizes are rounded up to whole 16x16 macroblocks: 1920x1080 becomes 120x68 =
                // 8,160 macroblocks per frame.
                int mbW = ((width + 15) / 16);
                int mbH = ((height + 15) / 16);
                //variable naming convention is from UX
                int dwMaxFSCustom = mbW * mbH;
                // At 30/1 fps that is 8,160 * 30 = 244,800 per second. The first row that fits has
                // 8,192 and 245,760, the level 4 row, which gives a 10,000,000 default and a
                // 20,000,000 maximum.
                int dwMaxMBPSCustom = (int)((double)dwMaxFSCustom * frameRate_numerator / frameRate_denomerator);
                // Must equal the number of rows in the AVC table (20), or rows are skipped or the
                // index runs past the end.
                int n = 20;
                bool isMatch = false;
                for (int j = 0; j < n; j++)
                {
                    if (dwMaxFSCustom <= CAVClevelConstraints[j].dwMaxFS && dwMaxMBPSCustom <= CAVClevelConstraints[j].dwMaxMBPS)
                    {
                        matchedIndex = j;
                        isMatch = true;
                        break;
                    }
                }
                if (isMatch)
                {
                    bitrateMaxDefault = CAVClevelConstraints[matchedIndex].defaultBR;
                    bitrateMax = CAVClevelConstraints[matchedIndex].dwMaxBR;
                    suggestBitrate = CAVClevelConstraints[matchedIndex].suggestBR;
                    return;
                }
                else
                {
                    // Too large for every level: all three outputs are 0.
                    bitrateMaxDefault = 0;
                    bitrateMax = 0;
                    suggestBitrate = 0;
                }
            }
            else
            {
                // HEVC uses the same 16-pixel block grid as AVC here.
                int mbW = ((width + 15) / 16);
                int mbH = ((height + 15) / 16);
                //variable naming convention is from UX
                int dwMaxFSCustom = mbW * mbH;
                int dwMaxMBPSCustom = (int)((double)dwMaxFSCustom * frameRate_numerator / frameRate_denomerator);
                // Must equal the number of rows in the HEVC table (13).
                int n = 13;
                bool isMatch = false;
                for (int j = 0; j < n; j++)
                {
                    if (dwMaxFSCustom <= CHEVClevelConstraints[j].dwMaxFS && dwMaxMBPSCustom <= CHEVClevelConstraints[j].dwMaxMBPS)
                    {
                        matchedIndex = j;
                        isMatch = true;
                        break;
                    }
                }
                if (isMatch)
                {
                    bitrateMaxDefault = CHEVClevelConstraints[matchedIndex].defaultBR;
                    bitrateMax = CHEVClevelConstraints[matchedIndex].dwMaxBR;
                    suggestBitrate = CHEVClevelConstraints[matchedIndex].suggestBR;
                    return;
                }
                else
                {
                    bitrateMaxDefault = 0;
                    bitrateMax = 0;
                    suggestBitrate = 0;
                }
            }
        }
    }
}
