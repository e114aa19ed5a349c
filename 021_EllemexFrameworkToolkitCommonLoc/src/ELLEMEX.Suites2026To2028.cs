using Ellemex.Framework.Toolkit;

namespace Ellemex.Framework.Toolkit.CommonLocationsData
{
    #region Common generated CommonLocationsData.cs file 

    // ### AUTO-GENERATED DO NOT EDIT ANY OF THE FOLLOWING


  internal static partial class ELLEMEX
  {	
	public static partial class GENERATION_id12
	{
		public static partial class PRODUCT_LINE_Ellemex12Suite
		{
			public static class APPLICATION_id128
			{
				public static string id {get {return "128";}}
				public static string name {get {return "EllemexCoverDesigner";}}
				
				public static string subkey {get {return "Ellemex 12\\Ellemex CoverDesigner";} }
				
				public static string folder {get {return "Ellemex 12\\Ellemex CoverDesigner";} }

			}
			public static class APPLICATION_id129
			{
				public static string id {get {return "129";}}
				public static string name {get {return "EllemexExpress";}}
				
				public static string subkey {get {return "Ellemex 12\\Ellemex Express";} }
				
				public static string folder {get {return "Ellemex 12\\Ellemex Express";} }

			}
			public static class APPLICATION_id130
			{
				public static string id {get {return "130";}}
				public static string name {get {return "SelleVan";}}
				
				public static string subkey {get {return "Ellemex 12\\Ellemex Vision";} }
				
				public static string folder {get {return "Ellemex 12\\Ellemex Vision";} }

			}
			public static class APPLICATION_id131
			{
				public static string id {get {return "131";}}
				public static string name {get {return "EllemexRecode";}}
				
				public static string subkey {get {return "Ellemex 12\\Ellemex Recode";} }
				
				public static string folder {get {return "Ellemex 12\\Ellemex Recode";} }

			}
			public static class APPLICATION_id132
			{
				public static string id {get {return "132";}}
				public static string name {get {return "EllemexRescueAgent";}}
				
				public static string subkey {get {return "Ellemex 12\\Ellemex Toolkit\\Ellemex RescueAgent";} }
				
				public static string folder {get {return "Ellemex 12\\Ellemex Toolkit\\Ellemex RescueAgent";} }

			}
			public static class APPLICATION_id133
			{
				public static string id {get {return "133";}}
				public static string name {get {return "WelcomeToEllemex";}}
				
				public static string subkey {get {return "Ellemex 12\\Ellemex Welcome";} }
				
				public static string folder {get {return "Ellemex 12\\Ellemex Welcome";} }

			}
			public static class APPLICATION_id137
			{
				public static string id {get {return "137";}}
				public static string name {get {return "EllemexWaveEditor";}}
				
				public static string subkey {get {return "Ellemex 12\\Ellemex WaveEditor";} }
				
				public static string folder {get {return "Ellemex 12\\Ellemex WaveEditor";} }

			}
			public static class APPLICATION_id138
			{
				public static string id {get {return "138";}}
				public static string name {get {return "EllemexBurnRights";}}
				
				public static string subkey {get {return "Ellemex 12\\Ellemex BurnRights";} }
				
				public static string folder {get {return "Ellemex 12\\Ellemex Toolkit\\Ellemex BurnRights";} }

			}
			public static class APPLICATION_id139
			{
				public static string id {get {return "139";}}
				public static string name {get {return "EllemexSoundTrax";}}
				
				public static string subkey {get {return "Ellemex 12\\Ellemex SoundTrax";} }
				
				public static string folder {get {return "Ellemex 12\\Ellemex SoundTrax";} }

			}
			public static class APPLICATION_id142
			{
				public static string id {get {return "142";}}
				public static string name {get {return "EllemexLauncher";}}
				
				public static string subkey {get {return "Ellemex 12\\Ellemex Launcher";} }
				
				public static string folder {get {return "Ellemex 12\\Ellemex Launcher";} }

			}
			
		}
	}
	
	public static partial class GENERATION_id11
    {
		public static string id {get {return "11";}}
		public static string name {get {return "Ellemex 11";}}

		public static class PRODUCT_LINE_Ellemex2028Suite
		{
			public static string id {get {return "1043";}}
			public static string name {get {return "Ellemex2028Suite";}}

			public static class FOLDERS
			{
					public static string ALLUSERS {get {return "Ellemex";}}
					public static string CURRENTUSER {get {return "Ellemex";}}
					public static string SHARED_FOR_ALL {get {return "Ellemex\\Shared";}}
					public static string SHARED_FOR_GENERATION {get {return "Ellemex\\Ellemex 2028\\Shared";}}
			}
			
			public static class REGISTRY_SHARED_FOR_ALL
			{
				public static string HKLM {get {return "Software\\Ellemex\\Shared";}}
				public static string HKCU {get {return "Software\\Ellemex\\Shared";}}

			}
			public static class REGISTRY_SHARED_FOR_LINES
			{
				public static string HKLM {get {return "Software\\Ellemex\\Ellemex 2028\\Shared";}}
				public static string HKCU {get {return "Software\\Ellemex\\Ellemex 2028\\Shared";}}

			}
			public static class REGISTRY_SHARED_FOR_APPLICATIONS
			{
				public static string HKLM {get {return "Software\\Ellemex\\Ellemex 2028\\Ellemex2028Suite\\Shared";}}
				public static string HKCU {get {return "Software\\Ellemex\\Ellemex 2028\\Ellemex2028Suite\\Shared";}}

			}
			public static class REGISTRY_INSTALLATION
			{
				public static string HKLM {get {return "Software\\Ellemex\\Ellemex 2028\\Installation";}}
				public static string HKCU {get {return "Software\\Ellemex\\Ellemex 2028\\Installation";}}

			}
			public static class REGISTRY_APPLICATIONS
			{
				public static string HKLM {get {return "Software\\Ellemex";}}
				public static string HKCU {get {return "Software\\Ellemex";}}

			}

			public static class APPLICATION_id63
			{
				public static string id {get {return "63";}}
				public static string name {get {return "EllemexControlCenter";}}

				public static string subkey {get {return "Ellemex ControlCenter";} }
				public static string folder {get {return "Ellemex ControlCenter";} }

			}
			public static class APPLICATION_id99
			{
				public static string id {get {return "99";}}
				public static string name {get {return "EllemexBlurayPlayer";}}

				public static string subkey {get {return "Ellemex Blu-ray Player";} }
				public static string folder {get {return "Ellemex Blu-ray Player";} }

			}
			public static class APPLICATION_id128
			{
				public static string id {get {return "128";}}
				public static string name {get {return "EllemexCoverDesigner";}}

				public static string subkey {get {return "Ellemex CoverDesigner";} }
				public static string folder {get {return "Ellemex CoverDesigner";} }

			}
			public static class APPLICATION_id155
			{
				public static string id {get {return "155";}}
				public static string name {get {return "EllemexDisc2Device";}}

				public static string subkey {get {return "Ellemex Disc2Device";} }
				public static string folder {get {return "Ellemex Disc2Device";} }

			}
			public static class APPLICATION_id387
			{
				public static string id {get {return "387";}}
				public static string name {get {return "EllemexCoverDesignerVL";}}

				public static string subkey {get {return "Ellemex CoverDesigner VL";} }
				public static string folder {get {return "Ellemex CoverDesigner VL";} }

			}
			public static class APPLICATION_id388
			{
				public static string id {get {return "388";}}
				public static string name {get {return "EllemexDisc2DeviceVL";}}

				public static string subkey {get {return "Ellemex Disc2Device VL";} }
				public static string folder {get {return "Ellemex Disc2Device VL";} }

			}
			public static class APPLICATION_id157
			{
				public static string id {get {return "157";}}
				public static string name {get {return "EllemexInfo";}}

				public static string subkey {get {return "Ellemex Info";} }
				public static string folder {get {return "Ellemex Info";} }

			}
			public static class APPLICATION_id405
			{
				public static string id {get {return "405";}}
				public static string name {get {return "EllemexBurningROM";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex Burning ROM";} }
				public static string folder {get {return "Ellemex 2028\\Ellemex Burning ROM";} }

			}
			public static class APPLICATION_id406
			{
				public static string id {get {return "406";}}
				public static string name {get {return "EllemexExpress";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex Express";} }
				public static string folder {get {return "Ellemex 2028\\Ellemex Express";} }

			}
			public static class APPLICATION_id409
			{
				public static string id {get {return "409";}}
				public static string name {get {return "SelleVan";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex Vision";} }
				public static string folder {get {return "Ellemex 2028\\Ellemex Vision";} }

			}
			public static class APPLICATION_id408
			{
				public static string id {get {return "408";}}
				public static string name {get {return "EllemexBurnRights";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex BurnRights";} }
				public static string folder {get {return "Ellemex 2028\\Ellemex Toolkit\\Ellemex BurnRights";} }

			}
			public static class APPLICATION_id213
			{
				public static string id {get {return "213";}}
				public static string name {get {return "EllemexLauncher";}}

				public static string subkey {get {return "Ellemex Launcher";} }
				public static string folder {get {return "Ellemex Launcher";} }

			}
			public static class APPLICATION_id412
			{
				public static string id {get {return "412";}}
				public static string name {get {return "EllemexRescueAgent";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex Toolkit\\Ellemex RescueAgent";} }
				public static string folder {get {return "Ellemex 2028\\Ellemex Toolkit\\Ellemex RescueAgent";} }

			}
			public static class APPLICATION_id410
			{
				public static string id {get {return "410";}}
				public static string name {get {return "EllemexRecode";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex Recode";} }
				public static string folder {get {return "Ellemex 2028\\Ellemex Recode";} }

			}
			public static class APPLICATION_id176
			{
				public static string id {get {return "176";}}
				public static string name {get {return "IxsavelStubInstaller";}}

				public static string subkey {get {return "Affiliate\\ixsavel";} }
				public static string folder {get {return "Affiliate\\ixsavel";} }

			}
			public static class APPLICATION_id413
			{
				public static string id {get {return "413";}}
				public static string name {get {return "EllemexMediaHome";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex MediaHome";} }
				public static string folder {get {return "Ellemex 2028\\Ellemex MediaHome";} }

			}
			public static class APPLICATION_id414
			{
				public static string id {get {return "414";}}
				public static string name {get {return "EllemexBackItUp";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex BackItUp";} }
				public static string folder {get {return "Ellemex 2028\\Ellemex BackItUp";} }

			}
			public static class APPLICATION_id415
			{
				public static string id {get {return "415";}}
				public static string name {get {return "EllemexDuplicateManager";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex DuplicateManager";} }
				public static string folder {get {return "Ellemex 2028\\Ellemex DuplicateManager";} }

			}
			public static class APPLICATION_id416
			{
				public static string id {get {return "416";}}
				public static string name {get {return "EllemexAIPhotoTagger";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex AI Photo Tagger";} }
				public static string folder {get {return "Ellemex 2028\\BraveRex";} }

			}
			public static class APPLICATION_id417
			{
				public static string id {get {return "417";}}
				public static string name {get {return "NorveBex";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex USBxCOPY";} }
				public static string folder {get {return "Ellemex 2028\\Ellemex USBxCOPY";} }

			}
			public static class APPLICATION_id418
			{
				public static string id {get {return "418";}}
				public static string name {get {return "Ellemex PhotoSnap";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex PhotoSnap";} }
				public static string folder {get {return "Ellemex 2028\\Ellemex PhotoSnap";} }

			}
			public static class APPLICATION_id225
			{
				public static string id {get {return "225";}}
				public static string name {get {return "DriveSpan";}}

				public static string subkey {get {return "DriveSpan";} }
				public static string folder {get {return "DriveSpan";} }

			}
			public static class APPLICATION_id226
			{
				public static string id {get {return "226";}}
				public static string name {get {return "Ellemex KnowHow PLUS";}}

				public static string subkey {get {return "Ellemex KnowHow PLUS";} }
				public static string folder {get {return "Ellemex KnowHow PLUS";} }

			}
			public static class APPLICATION_id419
			{
				public static string id {get {return "419";}}
				public static string name {get {return "Ellemex DVD Player";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex DVD Player";} }
				public static string folder {get {return "Ellemex 2028\\Ellemex DVD Player";} }

			}
			public static class APPLICATION_id420
			{
				public static string id {get {return "420";}}
				public static string name {get {return "Ellemex Motion Tracker";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex Motion Tracker";} }
				public static string folder {get {return "Ellemex 2028\\Ellemex Motion Tracker";} }

			}
			public static class APPLICATION_id330
			{
				public static string id {get {return "330";}}
				public static string name {get {return "Ellemex Screen Recorder";}}

				public static string subkey {get {return "Ellemex Screen Recorder";} }
				public static string folder {get {return "Ellemex Screen Recorder";} }

			}
			public static class APPLICATION_id421
			{
				public static string id {get {return "421";}}
				public static string name {get {return "Ellemex AI Video Upscaler";}}

				public static string subkey {get {return "Ellemex 2028\\Ellemex AI Video Upscaler";} }
				public static string folder {get {return "Ellemex 2028\\Ellemex AI Video Upscaler";} }

			}
		}
		
		public static class PRODUCT_LINE_Ellemex2027Suite
		{
			public static string id {get {return "1042";}}
			public static string name {get {return "Ellemex2027Suite";}}

			public static class FOLDERS
			{
					public static string ALLUSERS {get {return "Ellemex";}}
					public static string CURRENTUSER {get {return "Ellemex";}}
					public static string SHARED_FOR_ALL {get {return "Ellemex\\Shared";}}
					public static string SHARED_FOR_GENERATION {get {return "Ellemex\\Ellemex 2027\\Shared";}}
			}
			
			public static class REGISTRY_SHARED_FOR_ALL
			{
				public static string HKLM {get {return "Software\\Ellemex\\Shared";}}
				public static string HKCU {get {return "Software\\Ellemex\\Shared";}}

			}
			public static class REGISTRY_SHARED_FOR_LINES
			{
				public static string HKLM {get {return "Software\\Ellemex\\Ellemex 2027\\Shared";}}
				public static string HKCU {get {return "Software\\Ellemex\\Ellemex 2027\\Shared";}}

			}
			public static class REGISTRY_SHARED_FOR_APPLICATIONS
			{
				public static string HKLM {get {return "Software\\Ellemex\\Ellemex 2027\\Ellemex2027Suite\\Shared";}}
				public static string HKCU {get {return "Software\\Ellemex\\Ellemex 2027\\Ellemex2027Suite\\Shared";}}

			}
			public static class REGISTRY_INSTALLATION
			{
				public static string HKLM {get {return "Software\\Ellemex\\Ellemex 2027\\Installation";}}
				public static string HKCU {get {return "Software\\Ellemex\\Ellemex 2027\\Installation";}}

			}
			public static class REGISTRY_APPLICATIONS
			{
				public static string HKLM {get {return "Software\\Ellemex";}}
				public static string HKCU {get {return "Software\\Ellemex";}}

			}

			public static class APPLICATION_id63
			{
				public static string id {get {return "63";}}
				public static string name {get {return "EllemexControlCenter";}}

				public static string subkey {get {return "Ellemex ControlCenter";} }
				public static string folder {get {return "Ellemex ControlCenter";} }

			}
			public static class APPLICATION_id99
			{
				public static string id {get {return "99";}}
				public static string name {get {return "EllemexBlurayPlayer";}}

				public static string subkey {get {return "Ellemex Blu-ray Player";} }
				public static string folder {get {return "Ellemex Blu-ray Player";} }

			}
			public static class APPLICATION_id128
			{
				public static string id {get {return "128";}}
				public static string name {get {return "EllemexCoverDesigner";}}

				public static string subkey {get {return "Ellemex CoverDesigner";} }
				public static string folder {get {return "Ellemex CoverDesigner";} }

			}
			public static class APPLICATION_id155
			{
				public static string id {get {return "155";}}
				public static string name {get {return "EllemexDisc2Device";}}

				public static string subkey {get {return "Ellemex Disc2Device";} }
				public static string folder {get {return "Ellemex Disc2Device";} }

			}
			public static class APPLICATION_id387
			{
				public static string id {get {return "387";}}
				public static string name {get {return "EllemexCoverDesignerVL";}}

				public static string subkey {get {return "Ellemex CoverDesigner VL";} }
				public static string folder {get {return "Ellemex CoverDesigner VL";} }

			}
			public static class APPLICATION_id388
			{
				public static string id {get {return "388";}}
				public static string name {get {return "EllemexDisc2DeviceVL";}}

				public static string subkey {get {return "Ellemex Disc2Device VL";} }
				public static string folder {get {return "Ellemex Disc2Device VL";} }

			}
			public static class APPLICATION_id157
			{
				public static string id {get {return "157";}}
				public static string name {get {return "EllemexInfo";}}

				public static string subkey {get {return "Ellemex Info";} }
				public static string folder {get {return "Ellemex Info";} }

			}
			public static class APPLICATION_id351
			{
				public static string id {get {return "351";}}
				public static string name {get {return "EllemexBurningROM";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex Burning ROM";} }
				public static string folder {get {return "Ellemex 2027\\Ellemex Burning ROM";} }

			}
			public static class APPLICATION_id352
			{
				public static string id {get {return "352";}}
				public static string name {get {return "EllemexExpress";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex Express";} }
				public static string folder {get {return "Ellemex 2027\\Ellemex Express";} }

			}
			public static class APPLICATION_id355
			{
				public static string id {get {return "355";}}
				public static string name {get {return "SelleVan";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex Vision";} }
				public static string folder {get {return "Ellemex 2027\\Ellemex Vision";} }

			}
			public static class APPLICATION_id374
			{
				public static string id {get {return "374";}}
				public static string name {get {return "SelleVanVL";}}

				public static string subkey {get {return "Ellemex 2027 VL\\Ellemex Vision";} }
				public static string folder {get {return "Ellemex 2027 VL\\Ellemex Vision";} }

			}
			public static class APPLICATION_id354
			{
				public static string id {get {return "354";}}
				public static string name {get {return "EllemexBurnRights";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex BurnRights";} }
				public static string folder {get {return "Ellemex 2027\\Ellemex Toolkit\\Ellemex BurnRights";} }

			}
			public static class APPLICATION_id213
			{
				public static string id {get {return "213";}}
				public static string name {get {return "EllemexLauncher";}}

				public static string subkey {get {return "Ellemex Launcher";} }
				public static string folder {get {return "Ellemex Launcher";} }

			}
			public static class APPLICATION_id358
			{
				public static string id {get {return "358";}}
				public static string name {get {return "EllemexRescueAgent";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex Toolkit\\Ellemex RescueAgent";} }
				public static string folder {get {return "Ellemex 2027\\Ellemex Toolkit\\Ellemex RescueAgent";} }

			}
			public static class APPLICATION_id356
			{
				public static string id {get {return "356";}}
				public static string name {get {return "EllemexRecode";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex Recode";} }
				public static string folder {get {return "Ellemex 2027\\Ellemex Recode";} }

			}
			public static class APPLICATION_id176
			{
				public static string id {get {return "176";}}
				public static string name {get {return "IxsavelStubInstaller";}}

				public static string subkey {get {return "Affiliate\\ixsavel";} }
				public static string folder {get {return "Affiliate\\ixsavel";} }

			}
			public static class APPLICATION_id359
			{
				public static string id {get {return "359";}}
				public static string name {get {return "EllemexMediaHome";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex MediaHome";} }
				public static string folder {get {return "Ellemex 2027\\Ellemex MediaHome";} }

			}
			public static class APPLICATION_id360
			{
				public static string id {get {return "360";}}
				public static string name {get {return "EllemexBackItUp";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex BackItUp";} }
				public static string folder {get {return "Ellemex 2027\\Ellemex BackItUp";} }

			}
			public static class APPLICATION_id361
			{
				public static string id {get {return "361";}}
				public static string name {get {return "EllemexDuplicateManager";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex DuplicateManager";} }
				public static string folder {get {return "Ellemex 2027\\Ellemex DuplicateManager";} }

			}
			public static class APPLICATION_id362
			{
				public static string id {get {return "362";}}
				public static string name {get {return "EllemexAIPhotoTagger";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex AI Photo Tagger";} }
				public static string folder {get {return "Ellemex 2027\\BraveRex";} }

			}
			public static class APPLICATION_id363
			{
				public static string id {get {return "363";}}
				public static string name {get {return "NorveBex";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex USBxCOPY";} }
				public static string folder {get {return "Ellemex 2027\\Ellemex USBxCOPY";} }

			}
			public static class APPLICATION_id364
			{
				public static string id {get {return "364";}}
				public static string name {get {return "Ellemex PhotoSnap";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex PhotoSnap";} }
				public static string folder {get {return "Ellemex 2027\\Ellemex PhotoSnap";} }

			}
			public static class APPLICATION_id225
			{
				public static string id {get {return "225";}}
				public static string name {get {return "DriveSpan";}}

				public static string subkey {get {return "DriveSpan";} }
				public static string folder {get {return "DriveSpan";} }

			}
			public static class APPLICATION_id226
			{
				public static string id {get {return "226";}}
				public static string name {get {return "Ellemex KnowHow PLUS";}}

				public static string subkey {get {return "Ellemex KnowHow PLUS";} }
				public static string folder {get {return "Ellemex KnowHow PLUS";} }

			}
			public static class APPLICATION_id365
			{
				public static string id {get {return "365";}}
				public static string name {get {return "Ellemex DVD Player";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex DVD Player";} }
				public static string folder {get {return "Ellemex 2027\\Ellemex DVD Player";} }

			}
			public static class APPLICATION_id366
			{
				public static string id {get {return "366";}}
				public static string name {get {return "Ellemex Motion Tracker";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex Motion Tracker";} }
				public static string folder {get {return "Ellemex 2027\\Ellemex Motion Tracker";} }

			}
			public static class APPLICATION_id330
			{
				public static string id {get {return "330";}}
				public static string name {get {return "Ellemex Screen Recorder";}}

				public static string subkey {get {return "Ellemex Screen Recorder";} }
				public static string folder {get {return "Ellemex Screen Recorder";} }

			}
			public static class APPLICATION_id367
			{
				public static string id {get {return "367";}}
				public static string name {get {return "Ellemex AI Video Upscaler";}}

				public static string subkey {get {return "Ellemex 2027\\Ellemex AI Video Upscaler";} }
				public static string folder {get {return "Ellemex 2027\\Ellemex AI Video Upscaler";} }

			}
		}
		
		public static partial class PRODUCT_LINE_Ellemex2026Suite
		{
			public static string id {get {return "1041";}}
			public static string name {get {return "Ellemex2026Suite";}}

			public static class FOLDERS
			{
					public static string ALLUSERS {get {return "Ellemex";}}
					public static string CURRENTUSER {get {return "Ellemex";}}
					public static string SHARED_FOR_ALL {get {return "Ellemex\\Shared";}}
					public static string SHARED_FOR_GENERATION {get {return "Ellemex\\Ellemex 2026\\Shared";}}
			}
			
			public static class REGISTRY_SHARED_FOR_ALL
			{
				public static string HKLM {get {return "Software\\Ellemex\\Shared";}}
				public static string HKCU {get {return "Software\\Ellemex\\Shared";}}

			}
		}
	}

  }


    #endregion 
}
