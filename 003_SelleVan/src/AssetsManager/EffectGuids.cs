/*
 * Holds a fixed catalog of Guid identifiers for audio, video, text, matte and transition effects,
 * and answers membership questions about them. The named Guid fields come first. The private lists
 * and the portrait block set are then built from them by static field initializers, which run in
 * textual order, so each list must stay below the fields it names. Most public checks are a single
 * Contains on one list. IsTopMostEffects and IsBottomMostEffects instead merge several category
 * lists into a shared cache on their first call and reuse it afterwards. The private licensing
 * helpers route an id to one list according to its MediaTypes value.
 */
using System;
using System.Collections.Generic;


namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Static, so it can host the private AddRange extension below; all state lives in static
    /// fields that are shared process-wide.
    /// </summary>
    public static class EffectGuids
    {
        /// <summary>
        /// Guid parsing ignores braces and letter case, so ids written as upper case, lower case or
        /// without braces compare equal whenever their hex digits match.
        /// </summary>
        public static readonly Guid NoiseReductionEffect = new Guid("{A0437D64-C321-4703-AE63-BEEC8A80F433}");
        public static readonly Guid NoiseReductionMaxEffect = new Guid("{69e52d08-772a-4732-886c-7aab4b4975ab}");
        public static readonly Guid NoiseReductionMedEffect = new Guid("{63b90b2b-af9d-4966-9fcd-eaf283b0ca7b}");
        public static readonly Guid NoiseReductionMinEffect = new Guid("{2c539798-ff21-4c0b-8438-924c27737a18}");
        /// <summary>
        /// The text ids here are exposed as named values only; none of the lists or checks in this
        /// class refers to them.
        /// </summary>
        public static readonly Guid TensionText = new Guid("{a42c5b58-e204-48d3-a38f-be69111400d8}");
        public static readonly Guid ThumbText = new Guid("{7230D24E-AC9A-49C6-B995-495E6FD8403A}");
        public static readonly Guid SingleLineText = new Guid("{7E0EBE63-690B-4DEB-A2BA-58C221375A8D}");
        public static readonly Guid StaticText = new Guid("{481C4A28-9147-4bbd-BCE9-472B2BD4714D}");

        /// <summary>
        /// CrossfadeEffect is the only entry in both the capsule list and the essential transition
        /// list, so IsCapsuleEffect and IsEssentialTransitions agree on it.
        /// </summary>
        public static readonly Guid CrossfadeEffect = new Guid("{df44aaa0-0736-494a-861d-a7037b14aa8f}");

        /// <summary>
        /// Referenced by the hidden list below, together with NormalizeEffect.
        /// </summary>
        public static readonly Guid MixerEffect = new Guid("{7558ea26-839f-44f5-bafe-9b5bd42678a8}");

        /// <summary>
        /// These five filter ids make up both _frequencyFilters and _essentialAudioFilters, in the
        /// same order.
        /// </summary>
        public static readonly Guid DeEsserEffect = new Guid("{4489A9FC-8DB8-419E-B80E-5CF2D0E196D9}");
        public static readonly Guid BassEffect = new Guid("{B03F305C-4670-447C-92C3-33DA9ABAE44F}");
        public static readonly Guid TrebleEffect = new Guid("{AA2B43EF-E413-424A-BC85-A80F42413C73}");
        public static readonly Guid HighPassEffect = new Guid("{37C1F814-5BFB-4404-ADA0-D9219E359904}");
        public static readonly Guid LowPassEffect = new Guid("{22378F29-A6AC-48A9-ABF0-4296DFBFE95F}");
        public static readonly Guid CompressorEffect = new Guid("{1DF13AAF-699A-48A6-9E4A-B8497023C7CC}");
        public static readonly Guid NoiseGateEffect = new Guid("{DE19C724-2CB3-463C-B633-15E06B07E9F5}");
        public static readonly Guid ReverbEffect = new Guid("{6F20E338-CDEC-4DEB-92C0-535061FF38F0}");
        public static readonly Guid VintageEffect = new Guid("{F8026B89-F3EC-41B3-936B-82220B17C695}");
        public static readonly Guid NormalizeEffect = new Guid("{B9BC4530-C48E-451D-8446-F1184BA90BEA}");
        /// <summary>
        /// Private and written without braces; it reaches callers only through
        /// _cameraCategoryEffects, which makes it count as top-most.
        /// </summary>
        private static readonly Guid TiltShiftEffect = new Guid("70905CFC-BEA1-4BA9-80DA-6C3D303D18F3");

        /// <summary>
        /// Every id in this damaged-film group, and both Cinema ids below, is in the portrait block
        /// set.
        /// </summary>
        public static readonly Guid BlackAndWhite30sHighDamage = new Guid("{ebe0e4a7-b5df-4407-973c-1ecdf329275b}");
        public static readonly Guid BlackAndWhite30sLightDamage = new Guid("{ef6ed3f8-3a96-4cde-ad4e-0646229f6ba6}");
        public static readonly Guid BlackAndWhite30sMediumDamage = new Guid("{c5e36e51-0b95-4a4c-9d10-c58c694c75bc}");
        public static readonly Guid BlackAndWhite50sLightDamage = new Guid("{528fe5c9-0e37-4264-82b7-df2861fe12f8}");
        public static readonly Guid BlackAndWhite50sMediumDamage = new Guid("{c0095947-0561-4d41-8909-7ad99f0297e7}");
        public static readonly Guid BlackAndWhite70sFilm = new Guid("{5620927d-7f61-4eae-8fda-4ab6b4a3ca43}");
        public static readonly Guid BlackAndWhite70sTV = new Guid("{fe196b6e-dfc2-4c98-b590-2c2c6a64d316}");
        public static readonly Guid EarlyBlackAndWhiteHighDamage = new Guid("{c3154821-9aef-4e7e-a754-d751071e3f87}");
        public static readonly Guid EarlyBlackAndWhiteLightDamage = new Guid("{51bb1dbb-b363-4675-9152-8adc8ed93df7}");
        public static readonly Guid EarlyBlackAndWhiteMediumDamage = new Guid("{8f182eeb-65db-4611-b14c-b15075711404}");
        public static readonly Guid EarlyColorFilmLightDamage = new Guid("{f43bf1a1-6bdf-4faf-9ca2-a51a262f8d7f}");
        public static readonly Guid EarlyColorFilmMediumDamage = new Guid("{4df7fd88-77e1-47ff-9589-b2a08a8cef3e}");
        public static readonly Guid SubstandardLightDamage = new Guid("{b451295a-2b61-4e51-87e4-55b9f7b2dc98}");
        public static readonly Guid SubstandardMediumDamage = new Guid("{096a5ba3-21ec-4e21-9ded-909fcb1db82d}");

        /// <summary>
        /// Cinema1, Cinema2, ColorStitch, InstantPhotoStyle and WideLandscape are all listed in the
        /// portrait block set.
        /// </summary>
        public static readonly Guid Cinema1 = new Guid("{18fb0667-29b4-4200-a39b-bd95f4faa540}");
        public static readonly Guid Cinema2 = new Guid("{ddae9ac2-087f-4ceb-844a-bd7f7d19af1b}");

        public static readonly Guid ColorStitch = new Guid("{e6a80b21-e3f0-4514-9a47-2fba93b701f3}");
        public static readonly Guid InstantPhotoStyle = new Guid("{70f4f669-5379-4d34-8aa1-d3eb705d3777}");
        public static readonly Guid WideLandscape = new Guid("{52a3c8ee-d07b-41e4-abd8-f1396fc7eae4}");

        /// <summary>
        /// Only some vignettes are blocked in portrait mode. For example, Vignette06 is in that set
        /// and Vignette05 is not, so IsBlockedInPortraitMode returns true for the first and false
        /// for the second.
        /// </summary>
        public static readonly Guid Vignette01 = new Guid("{1f91095e-0393-4d61-8cac-aca80d20d104}");
        public static readonly Guid Vignette02 = new Guid("{f7c9c514-b1fa-4057-acbf-f862c42a33e2}");
        public static readonly Guid Vignette03 = new Guid("{a9156b77-ef7a-4adf-a11d-a8185f20321b}");
        public static readonly Guid Vignette04 = new Guid("{0d638a5c-e87b-4cd7-afeb-53b684500c36}");
        public static readonly Guid Vignette05 = new Guid("{7dadb8f1-ba69-4a9e-addd-03683e5b53ea}");
        public static readonly Guid Vignette06 = new Guid("{fa0233fc-b520-4af4-bb80-88fc51126252}");
        public static readonly Guid Vignette07 = new Guid("{be4e4ef0-857b-4ae0-bc7d-262aee1fd505}");
        public static readonly Guid Vignette08 = new Guid("{8764b499-c2e5-464f-a74e-59a1d633c25a}");
        public static readonly Guid Vignette09 = new Guid("{eb88855c-da47-4a2e-977d-5ca6bb8d05f5}");
        public static readonly Guid Vignette10 = new Guid("{ab355070-c87f-49f7-801f-ddbf9df610e2}");
        public static readonly Guid Vignette11 = new Guid("{acbbf175-f43a-4ab4-ac0e-38898f5dbdc6}");
        public static readonly Guid Vignette12 = new Guid("{7af4b726-e2f1-4340-af21-d0117b07a488}");
        public static readonly Guid Vignette13 = new Guid("{3cc2d075-2e20-421e-aea5-b45b34f7a2c3}");
        public static readonly Guid Vignette14 = new Guid("{f340d7b2-bb92-4367-bb7b-5903bef758e5}");
        public static readonly Guid Vignette15 = new Guid("{78937d9f-dee5-4582-8cbe-7163f3d0928c}");
        public static readonly Guid Vignette16 = new Guid("{c8ab0db3-29ea-4d39-a04d-c8b5665d8174}");
        public static readonly Guid Vignette17 = new Guid("{8ac3a42e-b284-4bd7-aeee-471e9be34904}");

        /// <summary>
        /// The first twelve mattes, MatteBallons through MatteTShirt, form _imageMatteEffects.
        /// MatteCity and MatteTriangle are not in that list.
        /// </summary>
        public static readonly Guid MatteBallons = new Guid("{459e1728-9fa3-4df8-8424-7e7b8f158d86}");
        public static readonly Guid MatteBlurredOval = new Guid("{06f507c2-2f69-4f34-a128-61f1588e6081}");
        public static readonly Guid MatteFloralBorder = new Guid("{5acdf67d-6aac-4de5-b92b-a63fc5d1f79e}");
        public static readonly Guid MatteHearts = new Guid("{37065488-9cf8-47bd-8f15-764a4ce70e05}");
        public static readonly Guid MatteCircles = new Guid("{6f8e4cbc-442d-46b2-a4a3-86ece725e63c}");
        public static readonly Guid MatteFilmstrip = new Guid("{bfc07133-238f-4de8-8b5a-06f6d0cd89c8}");
        public static readonly Guid MatteOval = new Guid("{3e31a946-df2b-4ac9-87d6-70e2c1b31fca}");
        public static readonly Guid MatteSector = new Guid("{2345bd05-dbed-420b-b9a7-934e1640e322}");
        public static readonly Guid MatteSpeechBubble = new Guid("{e27f3485-65e3-492d-8052-92f9df6cae8c}");
        public static readonly Guid MatteSplash = new Guid("{2089151f-73d9-45ee-9af1-98a1fdecba4c}");
        public static readonly Guid MatteSquares = new Guid("{0e362645-2366-4480-a781-e7b7c5f92352}");
        public static readonly Guid MatteTShirt = new Guid("{dc10fc0a-d45e-4542-be88-cc4869af1518}");
        /// <summary>
        /// This holds the same Guid value as MatteCircles, so every check treats the two as one id.
        /// For example, IsImageMatteEffect(MatteCity) is true because MatteCircles is in the matte
        /// list.
        /// </summary>
        public static readonly Guid MatteCity = new Guid("{6f8e4cbc-442d-46b2-a4a3-86ece725e63c}");
        /// <summary>
        /// This holds the same Guid value as MatteTShirt, so IsImageMatteEffect and
        /// IsTopMostEffects return true for it through that entry.
        /// </summary>
        public static readonly Guid MatteTriangle = new Guid("{dc10fc0a-d45e-4542-be88-cc4869af1518}");

        /// <summary>
        /// All four stabilizer levels are in the portrait block set, while IsStablizeVideo does not
        /// consult these ids.
        /// </summary>
        public static readonly Guid VideoStabilizerLow = new Guid("{c0765678-60da-4f19-a184-778048247ce1}");
        public static readonly Guid VideoStabilizerMedium = new Guid("{a2502bab-cd04-47d6-84fe-50962d5913b6}");
        public static readonly Guid VideoStabilizerHigh = new Guid("{d9c2ff4b-5241-47dd-bffd-449dc01ea35b}");
        public static readonly Guid VideoStabilizerVeryHigh = new Guid("{7ef09127-5732-4663-94e4-d45f9afba6fb}");
        public static readonly Guid PillarBoxFiller = new Guid("{0ffe3e8d-4fe5-42b9-adf6-3329a5987f09}");

        /// <summary>
        /// Of this group, only TextEffect and ClipArt are read here, by the exact-match checks
        /// IsText and IsClipArt.
        /// </summary>
        public static readonly Guid Mosaic = new Guid("{A0390C14-6413-473F-9450-4B90EF1C50F5}");
        public static readonly Guid Blur = new Guid("{3AC5E986-6EFC-48ED-BE50-A87E3E326BF9}");
        public static readonly Guid MotionTracking = new Guid("{FC0B9401-20F7-4123-9B04-F13FCE52A300}");
        public static readonly Guid WaterMark = new Guid("{88FCB9CE-E236-4367-8B0A-01B11E45CF6E}");
        public static readonly Guid FaceTracking = new Guid("{5A1C64C6-58A6-4B27-B924-A7D080ABE129}");
        public static readonly Guid ClipArt = new Guid("{8CB3FF1E-BF18-492E-B04C-31003824D266}");
        public static readonly Guid TextEffect = new Guid("{C84DC9CB-9E01-48B8-B28D-C880BCB719E5}");
        public static readonly Guid VOSTracking = new Guid("{B0F2FDE6-EB44-4696-9EFE-F67EC685CAEE}");
        public static readonly Guid MaskEffect = new Guid("{14C39DF4-4383-42F5-A247-0287A1D60A07}");
        public static readonly Guid VOSBlur = new Guid("{0D1D0489-01A1-4CFF-845D-9A86EB66B86C}");
        public static readonly Guid VOSMosaic = new Guid("{3CB49F9C-E5BC-4770-B4C9-FBF639375B4B}");
        public static readonly Guid VOSColor = new Guid("{B405B710-F4EC-45B7-8654-0A48E7F462E2}");
        public static readonly Guid VOSSaturation = new Guid("{82E8F8BD-3FA1-4641-B6F5-3EBDD31C86F6}");
        public static readonly Guid VOSImage = new Guid("{5DB5D887-50B6-4C92-9040-79842C1F40D2}");

        /// <summary>
        /// These three private ids exist only to fill _reservedGuids, which IsReservedByNee reads.
        /// </summary>
        private static readonly Guid AlphaTransition = new Guid("34534fcd-ea93-46c8-93bc-99e501e6d9c1");
        private static readonly Guid AudioDissolve = new Guid("ffb3ae24-a89e-43c7-a9c5-810a91e53cd3");
        private static readonly Guid AudioMixIn = new Guid("fdbb8457-500b-4351-b038-1fe9dbf86a41");

        /// <summary>
        /// Written by SetExpressEssentialVersion and not read by any other member of this class.
        /// </summary>
        private static bool _isExpressEssentialVersion = false;
        /// <summary>
        /// Starts empty and nothing in this class adds to it, so IsBasicEffect returns false for
        /// every id.
        /// </summary>
        private static IList<Guid> _basicEffectGuids = new List<Guid>();
        /// <summary>
        /// Built from the three private ids above; static initializers run top to bottom, so those
        /// fields already hold their values here.
        /// </summary>
        private static IList<Guid> _reservedGuids = new List<Guid>
        {
            AlphaTransition,
            AudioDissolve,
            AudioMixIn
        };

        /// <summary>
        /// Hands out the same list instance that IsCapsuleEffect reads, so anything added through
        /// this property changes that check for every caller.
        /// </summary>
        internal static IList<Guid> CapsuleEffectGuids
        {
            get { return _capsuleEffectGuids; }
        }

        /// <summary>
        /// Declared after the property that returns it, which is fine. Its initializer only needs
        /// CrossfadeEffect to be assigned before it, and that field sits earlier in the file.
        /// </summary>
        private static IList<Guid> _capsuleEffectGuids = new List<Guid> { CrossfadeEffect };

        /// <summary>
        /// Read only by IsHidenEffect. MixerEffect and NormalizeEffect are its two members.
        /// </summary>
        private static IList<Guid> _hidenEffectGuids = new List<Guid> { MixerEffect, NormalizeEffect };

        /// <summary>
        /// NoiseReductionEffect appears here and in _noiseReductionEffects, so both
        /// IsAdvancedAudioFilter and IsNoiseReductionEffct return true for it. The Max, Med and Min
        /// variants only match the latter.
        /// </summary>
        private static IList<Guid> _advancedAudioFilters = new List<Guid>
        {
            NoiseReductionEffect,
            CompressorEffect,
            NoiseGateEffect,
            ReverbEffect,
            VintageEffect
        };

        /// <summary>
        /// Same five ids as _essentialAudioFilters; the two lists are separate instances, so
        /// changing one does not affect the other.
        /// </summary>
        private static IList<Guid> _frequencyFilters = new List<Guid> { DeEsserEffect, BassEffect, TrebleEffect, HighPassEffect, LowPassEffect };

        private static IList<Guid> _noiseReductionEffects = new List<Guid>
        {
            NoiseReductionEffect,
            NoiseReductionMaxEffect,
            NoiseReductionMedEffect,
            NoiseReductionMinEffect
        };

        /// <summary>
        /// Also the first source merged into the top-most cache, so every id here counts as
        /// top-most.
        /// </summary>
        private static readonly IList<Guid> _imageMatteEffects = new List<Guid>
        {
            MatteBallons,
            MatteBlurredOval,
            MatteFloralBorder,
            MatteHearts,
            MatteCircles,
            MatteFilmstrip, 
            MatteOval,
            MatteSector,
            MatteSpeechBubble,
            MatteSplash,
            MatteSquares,
            MatteTShirt
        };

        /// <summary>
        /// Listed inline rather than as named fields, so these ids can only be tested through
        /// IsContentPanAndZoom.
        /// </summary>
        private static readonly List<Guid> _contentPanAndZoomEffects = new List<Guid> 
        {
            new Guid("{1316d3b6-b98a-40bb-9602-f27e4533b715}"),
            new Guid("{1be297e7-be2d-4a42-89a8-e8e9b806bfe5}"),
            new Guid("{d6be7dc0-4119-4145-93fb-18c0ec20d4e2}"),
            new Guid("{b050fc81-131f-4e6b-b9b1-37e2e064410e}"),
            new Guid("{c37034f3-f492-4167-b60a-43df2466cd27}"),
            new Guid("{8be083ac-7786-4497-80b9-545a9649843e}"),
            new Guid("{8aff82ef-ec5a-4e0e-ae1a-e9737de23d25}"),
            new Guid("{769a25d4-cdaa-4096-827a-fb6174dd5d69}"),
            new Guid("{eef7a0e0-b44e-4aa8-b7bf-a74092b30785}"),
            new Guid("{0ccbda73-def7-43ba-b4da-f2952b427f8d}"),
            new Guid("{227a7185-3172-4f71-b1ac-660fa1934701}"),
            new Guid("{577d16c8-5fe4-4f76-ac4b-494cb34c57d3}"),
            new Guid("{07423b74-ae86-4986-8cd5-b8a91cf74bc5}"),
            new Guid("{a2b7125c-cd26-4140-a408-fa227d8c18f9}"),
            new Guid("{c15df690-2218-4844-b6fc-1380e14eaa5a}")
        };

        /// <summary>
        /// The last three ids here also appear in _flipTemplateEffects. They therefore count as
        /// essential video effects and, through the flip list, as top-most.
        /// </summary>
        private static readonly IList<Guid> _essentialVideoEffects = new List<Guid>
        {
            new Guid("{0eed27bc-0083-4709-bfaa-8138264536f2}"),
            new Guid("{1f8ed5b5-1e53-4876-abae-8de5f83aa213}"),
            new Guid("{80f7fa76-1ad6-4f48-a56c-e25b5a58f68c}"),
            new Guid("{ddb43111-229c-4c6a-bd9c-0f1760d2450a}"),
            new Guid("{f5a1ed3a-ebef-48fd-adf4-1b09fa87c1e8}"),
            new Guid("{0cf79598-c0f5-4f7a-91b9-c2273375033d}"),
            new Guid("{15d38592-0fee-43e4-9c49-a233d949b4e8}"),
            new Guid("{62aae6a0-ae8a-4389-81b6-7c03e417a4d5}"),
            new Guid("{35af50fb-5d48-4265-8376-e6a57d5d8371}"),
            new Guid("{3466e898-a8fe-4159-918b-8ccc3113e873}"),
            new Guid("{4430068b-b313-4873-9ebf-4c8c873f86d9}"),
            new Guid("{88cb2385-b65d-47e9-8dcc-5fd86d24cae3}"),
            new Guid("{80021676-7707-4b60-8c35-ec57b9c1c9bc}"),
            new Guid("{f41bf654-69b2-4a43-8ba1-a0222ffc9b1e}"),
            new Guid("{1026221c-093d-4400-817d-ee48808a8554}"),
            new Guid("{f2266fe8-e2ec-406b-a167-20c5478e5b7c}")
        };

        /// <summary>
        /// Empty, so IsEssentialVideoFilter returns false for every id; the same holds for
        /// _advancedVideoFilters and IsAdvancedVideoFilter.
        /// </summary>
        private static readonly IList<Guid> _essentialVideoFilters = new List<Guid>
        {
        };

        private static readonly IList<Guid> _advancedVideoFilters = new List<Guid>
        {
        };

        /// <summary>
        /// Empty, so the Text branch of IsExpressEssentialLicenseAllowed yields false for every id.
        /// </summary>
        private static readonly IList<Guid> _essentialTextEffects = new List<Guid>
        {

        };

        /// <summary>
        /// Consulted by the AudioEffect branch of IsExpressEssentialLicenseAllowed.
        /// </summary>
        private static readonly IList<Guid> _essentialAudioEffects = new List<Guid>
        {
            new Guid("{99206e75-dc6f-4ef0-8fea-72d6032b7048}"),
            new Guid("{2ca00031-ac63-4134-9316-8df604655741}"),
            new Guid("{dc6d8988-6081-46d3-9a4d-015ea4cb083e}"),
            new Guid("{8da0116b-a5a4-4ab1-9bef-854ec267f5ab}"),
            new Guid("{0989e6ab-389e-4937-943e-7c585428cdba}"),
            new Guid("{00668249-2ea0-4d35-b09a-2f51a5f68dbf}"),
            new Guid("{c8333609-9520-4faa-9d40-7094111ff30b}"),
            new Guid("{b2b41dcd-c28b-4257-9f43-5fc0e7175652}"),
            new Guid("{fc426ff1-176f-4283-a373-020029d6da11}"),
            new Guid("{722f49ce-391a-4832-b36a-514e239d23ff}"),
            new Guid("{470995dd-6192-4630-b59e-1ad8c0c8b5cf}"),
            new Guid("{2eb7717b-926d-4977-a20b-b5541840fcfd}")
        };

        /// <summary>
        /// Read only by IsEssentialAudioFilter; the licensing switch does not reach this list for
        /// any media type.
        /// </summary>
        private static readonly IList<Guid> _essentialAudioFilters = new List<Guid>
        {
            DeEsserEffect,
            BassEffect,
            TrebleEffect,
            HighPassEffect,
            LowPassEffect
        };

        /// <summary>
        /// Shared by both the VideoTransition and AudioTransition branches of the licensing switch.
        /// </summary>
        private static readonly IList<Guid> _essentialTransitions = new List<Guid>
        {
            CrossfadeEffect
        };

        /// <summary>
        /// Merged into the top-most cache on its first fill.
        /// </summary>
        private static readonly IList<Guid> _flipTemplateEffects = new List<Guid>
        {
            new Guid("{88cb2385-b65d-47e9-8dcc-5fd86d24cae3}"),
            new Guid("{4430068b-b313-4873-9ebf-4c8c873f86d9}"),
            new Guid("{3466e898-a8fe-4159-918b-8ccc3113e873}")
        };

        /// <summary>
        /// Merged into the top-most cache as well.
        /// </summary>
        private static readonly IList<Guid> _oldFilmTemplateEffects = new List<Guid>
        {
            new Guid("{8a131a8f-4393-47eb-9607-8f4320f63b3d}"),
            new Guid("{7c02e882-0fe9-4bd5-b98e-9080d55acbf9}"),
            new Guid("{5f91d8fd-f79f-4915-81c6-3124733c580c}")
        };

        /// <summary>
        /// The only non-empty source of the bottom-most cache, so that cache ends up holding
        /// exactly these four ids.
        /// </summary>
        private static readonly IList<Guid> _glowTemplateEffects = new List<Guid>
        {
            new Guid("{f3e21ee3-341a-4773-8367-96439f6e00a5}"),
            new Guid("{0d980e6d-2f92-40e7-a84d-29eabd9f387f}"),
            new Guid("{30d7fbd5-8574-4fad-9bd9-4c66861a9a73}"),
            new Guid("{84a27c28-3c6c-4a13-b573-97f1fcae6c35}")
        };

        /// <summary>
        /// This category list and the other empty ones below are still merged into the caches. Ids
        /// added to them take part once the cache fills, as long as that happens before the first
        /// top-most or bottom-most query.
        /// </summary>
        private static readonly IList<Guid> _distortCategoryEffects = new List<Guid>
        {
        };

        private static readonly IList<Guid> _adjustCategoryEffects = new List<Guid>
        {
        };

        private static readonly IList<Guid> _artCategoryEffects = new List<Guid>
        {
        };

        private static readonly IList<Guid> _stylizeCategoryEffects = new List<Guid>
        {
        };

        private static readonly IList<Guid> _simulationCategoryEffects = new List<Guid>
        {
        };

        private static readonly IList<Guid> _keyingCategoryEffects = new List<Guid>
        {
        };

        /// <summary>
        /// Its one entry makes TiltShiftEffect top-most, independent of IsTiltShift.
        /// </summary>
        private static readonly IList<Guid> _cameraCategoryEffects = new List<Guid>
        {
            TiltShiftEffect
        };

        private static readonly IList<Guid> _sharpenAndBlurCategoryEffects = new List<Guid>
        {
        };

        /// <summary>
        /// Readonly fixes only the reference; the contents start empty and are filled lazily by
        /// IsTopMostEffects, and _bottomMostEffects likewise by IsBottomMostEffects.
        /// </summary>
        private static readonly IList<Guid> _topMostEffects = new List<Guid>();
        private static readonly IList<Guid> _bottomMostEffects = new List<Guid>();

        /// <summary>
        /// A HashSet gives constant-time lookups for IsBlockedInPortraitMode. Because MatteCircles
        /// and MatteCity share one value, the initializer's second Add for it returns false, and
        /// the set stores that value once.
        /// </summary>
        private static HashSet<Guid> _blockedEffectListInPortraitmode = new HashSet<Guid> 
        {
            EffectGuids.MatteBallons,
            EffectGuids.MatteBlurredOval,
            EffectGuids.MatteFloralBorder,
            EffectGuids.MatteHearts,
            EffectGuids.MatteCircles,
            EffectGuids.MatteOval,
            EffectGuids.MatteSector,
            EffectGuids.MatteSpeechBubble,
            EffectGuids.MatteSquares,
            EffectGuids.MatteCity,
            EffectGuids.VideoStabilizerLow,
            EffectGuids.VideoStabilizerMedium,
            EffectGuids.VideoStabilizerHigh,
            EffectGuids.VideoStabilizerVeryHigh,
            EffectGuids.BlackAndWhite30sHighDamage,
            EffectGuids.BlackAndWhite30sLightDamage,
            EffectGuids.BlackAndWhite30sMediumDamage,
            EffectGuids.BlackAndWhite50sLightDamage,
            EffectGuids.BlackAndWhite50sMediumDamage,
            EffectGuids.BlackAndWhite70sFilm,
            EffectGuids.BlackAndWhite70sTV,
            EffectGuids.EarlyBlackAndWhiteHighDamage,
            EffectGuids.EarlyBlackAndWhiteLightDamage,
            EffectGuids.EarlyBlackAndWhiteMediumDamage,
            EffectGuids.EarlyColorFilmLightDamage,
            EffectGuids.EarlyColorFilmMediumDamage,
            EffectGuids.SubstandardLightDamage,
            EffectGuids.SubstandardMediumDamage,
            EffectGuids.Cinema1,
            EffectGuids.Cinema2,
            EffectGuids.ColorStitch,
            EffectGuids.InstantPhotoStyle,
            EffectGuids.WideLandscape,
            EffectGuids.Vignette02,
            EffectGuids.Vignette03,
            EffectGuids.Vignette04,
            EffectGuids.Vignette06,
            EffectGuids.Vignette07,
            EffectGuids.Vignette08,
            EffectGuids.Vignette09,
            EffectGuids.Vignette10,
            EffectGuids.Vignette11,
            EffectGuids.Vignette12,
            EffectGuids.Vignette13,
            EffectGuids.Vignette17
        };

        /// <summary>
        /// With both IsFastSlowMotion and IsTiltShift returning false for any id, the early branch
        /// never fires, and the answer comes from the essential video list alone.
        /// </summary>
        private static bool IsEssentialVideoEffect(Guid effectId)
        {
            if (EffectGuids.IsFastSlowMotion(effectId) && !EffectGuids.IsTiltShift(effectId))
            {
                return true;
            }

            // Linear search over sixteen ids; for example, the first flip template id returns true
            // here.
            return _essentialVideoEffects.Contains(effectId);
        }

        /// <summary>
        /// Each of these one-line helpers is a Contains on a single private list and returns false
        /// for Guid.Empty unless a list holds that value.
        /// </summary>
        private static bool IsEssentialVideoFilter(Guid effectId)
        {
            return _essentialVideoFilters.Contains(effectId);
        }

        private static bool IsAdvancedVideoFilter(Guid effectId)
        {
            return _advancedVideoFilters.Contains(effectId);
        }

        /// <summary>
        /// Reached from the licensing switch for MediaTypes.AudioEffect.
        /// </summary>
        private static bool IsEssentialAudioEffect(Guid effectId)
        {
            return _essentialAudioEffects.Contains(effectId);
        }

        private static bool IsEssentialAudioFilter(Guid effectId)
        {
            return _essentialAudioFilters.Contains(effectId);
        }

        private static bool IsEssentialTextEffect(Guid effectId)
        {
            return _essentialTextEffects.Contains(effectId);
        }

        private static bool IsEssentialTransitions(Guid effectId)
        {
            return _essentialTransitions.Contains(effectId);
        }

        /// <summary>
        /// Maps a media type to the one list that decides whether the id is allowed, then returns
        /// that list's membership result.
        /// </summary>
        private static bool IsExpressEssentialLicenseAllowed(Guid effectId, MediaTypes type)
        {
            switch (type)
            {
                // For example, type VideoEffect with the id 0eed27bc... goes to
                // IsEssentialVideoEffect and returns true.
                case MediaTypes.VideoEffect:
                    return IsEssentialVideoEffect(effectId);
                // Both transition kinds fall through to the same essential transition list, so
                // CrossfadeEffect is allowed as either.
                case MediaTypes.VideoTransition:
                case MediaTypes.AudioTransition:
                    return IsEssentialTransitions(effectId);
                case MediaTypes.AudioEffect:
                    return IsEssentialAudioEffect(effectId);
                // Always false, since _essentialTextEffects is empty.
                case MediaTypes.Text:
                    return IsEssentialTextEffect(effectId);
            }

            // Any MediaTypes value not named in the switch ends here and is treated as not
            // allowed.
            return false;
        }

        /// <summary>
        /// Appends each id not already present, so merging overlapping lists leaves no duplicates.
        /// Each Contains is a linear scan, making a merge cost about target size times source size.
        /// </summary>
        private static void AddRange(this IList<Guid> target, IEnumerable<Guid> collection)
        {
            foreach (Guid guid in collection)
            {
                // This check keeps the caches duplicate-free even when an id sits in two source
                // lists.
                if (!target.Contains(guid))
                {
                    target.Add(guid);
                }
            }
        }

        /// <summary>
        /// The public checks from here on read their lists without changing them, so they can be
        /// called in any order.
        /// </summary>
        public static bool IsBasicEffect(Guid effectId)
        {
            return _basicEffectGuids.Contains(effectId);
        }

        /// <summary>
        /// True only for AlphaTransition, AudioDissolve and AudioMixIn.
        /// </summary>
        public static bool IsReservedByNee(Guid effectId)
        {
            return _reservedGuids.Contains(effectId);
        }

        /// <summary>
        /// True only for CrossfadeEffect, unless the list was extended through CapsuleEffectGuids.
        /// </summary>
        public static bool IsCapsuleEffect(Guid effectId)
        {
            return _capsuleEffectGuids.Contains(effectId);
        }

        /// <summary>
        /// True for MixerEffect and NormalizeEffect.
        /// </summary>
        public static bool IsHidenEffect(Guid effectId)
        {
            return _hidenEffectGuids.Contains(effectId);
        }

        /// <summary>
        /// Covers noise reduction, compressor, noise gate, reverb and vintage ids.
        /// </summary>
        public static bool IsAdvancedAudioFilter(Guid effectId)
        {
            return _advancedAudioFilters.Contains(effectId);
        }

        /// <summary>
        /// Covers the de-esser, bass, treble, high-pass and low-pass ids.
        /// </summary>
        public static bool IsFrequencyFilter(Guid effectId)
        {
            return _frequencyFilters.Contains(effectId);
        }

        /// <summary>
        /// Matches the base noise reduction id and its Max, Med and Min variants.
        /// </summary>
        public static bool IsNoiseReductionEffct(Guid effectId)
        {
            return _noiseReductionEffects.Contains(effectId);
        }

        /// <summary>
        /// True for the twelve matte ids in _imageMatteEffects and, through shared values, for
        /// MatteCity and MatteTriangle.
        /// </summary>
        public static bool IsImageMatteEffect(Guid effectId)
        {
            return _imageMatteEffects.Contains(effectId);
        }

        /// <summary>
        /// A fifteen-entry linear search against the inline pan-and-zoom ids.
        /// </summary>
        public static bool IsContentPanAndZoom(Guid effectId)
        {
            return _contentPanAndZoomEffects.Contains(effectId);
        }

        /// <summary>
        /// This check and the four after it return false for every id. As a result,
        /// IsEssentialVideoEffect and IsTopMostEffects depend only on their lists.
        /// </summary>
        public static bool IsStablizeVideo(Guid effectId)
        {
            return false;
        }

        public static bool IsFastSlowMotion(Guid effectId)
        {
            return false;
        }

        public static bool IsFilmLook(Guid effectId)
        {
            return false;
        }

        public static bool IsTiltShift(Guid effectId)
        {
            return false;
        }

        public static bool IsNativeTiltShift(Guid effectId)
        {
            return false;
        }

        /// <summary>
        /// Exact value match against TextEffect; no list is involved.
        /// </summary>
        public static bool IsText(Guid effectId)
        {
            return effectId.Equals(TextEffect);
        }

        public static bool IsClipArt(Guid effectId)
        {
            return effectId.Equals(ClipArt);
        }

        /// <summary>
        /// Builds a new empty dictionary on each call, so a caller that fills its copy does not
        /// change what later callers receive.
        /// </summary>
        public static Dictionary<double, Guid> GetFastSlowMotionEffectTable()
        {
            return new Dictionary<double, Guid>();
        }

        /// <summary>
        /// Combines a lazily built merged list with the FilmLook and TiltShift checks.
        /// </summary>
        public static bool IsTopMostEffects(Guid effectId)
        {
            // The cache is filled on the first call only. After that its count is at least
            // nineteen: twelve mattes, three flip ids, three old film ids and the tilt shift id.
            // So this branch is not entered again.
            if (_topMostEffects.Count == 0)
            {
                // Because the list is readonly, it is filled in place through the extension
                // AddRange, which skips ids already present.
                _topMostEffects.AddRange(_imageMatteEffects);
                _topMostEffects.AddRange(_flipTemplateEffects);
                _topMostEffects.AddRange(_oldFilmTemplateEffects);
                _topMostEffects.AddRange(_distortCategoryEffects);
                _topMostEffects.AddRange(_adjustCategoryEffects);
                _topMostEffects.AddRange(_artCategoryEffects);
                _topMostEffects.AddRange(_stylizeCategoryEffects);
                _topMostEffects.AddRange(_simulationCategoryEffects);
                _topMostEffects.AddRange(_keyingCategoryEffects);
                // Any id added to a category list after this first fill is not reflected in the
                // cache.
                _topMostEffects.AddRange(_cameraCategoryEffects);
            }

            // For example, MatteOval is in the cache and returns true. An id only in
            // _glowTemplateEffects is not, and returns false because the two extra checks are
            // always false.
            if(_topMostEffects.Contains(effectId)
                || EffectGuids.IsFilmLook(effectId)
                || EffectGuids.IsTiltShift(effectId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same lazy scheme as IsTopMostEffects, with its own cache.
        /// </summary>
        public static bool IsBottomMostEffects(Guid effectId)
        {
            // After the first call the cache holds the four glow ids, so this branch runs once.
            if (_bottomMostEffects.Count == 0)
            {
                _bottomMostEffects.AddRange(_glowTemplateEffects);
                _bottomMostEffects.AddRange(_sharpenAndBlurCategoryEffects);
            }

            // Glow template ids are bottom-most; none of them is also in the top-most sources, so
            // no id returns true from both checks.
            if (_bottomMostEffects.Contains(effectId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only records the flag; the lists and checks in this class give the same answers whatever
        /// value is stored.
        /// </summary>
        public static void SetExpressEssentialVersion(bool isExpressEssential)
        {
            _isExpressEssentialVersion = isExpressEssential;
        }


        /// <summary>
        /// Uses the hash set built above. For example, VideoStabilizerHigh returns true, while
        /// MatteFilmstrip and Vignette01 return false.
        /// </summary>
        public static bool IsBlockedInPortraitMode(Guid effectId)
        {
            // HashSet lookup compares Guid values, so an id parsed from any brace or case form
            // matches.
            if(_blockedEffectListInPortraitmode.Contains(effectId))
            {
                return true;
            }

            return false;
        }
    }
}
