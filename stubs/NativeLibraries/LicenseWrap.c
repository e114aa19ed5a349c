/* Stand-in for the native licence library LicenseWrap.dll that BraveRex (013) and Duplicate (043) call by
   P/Invoke (TorsaLia.EllemexLicenseWrap). No licence is installed here and this library holds no keys: it refuses
   every call. No feature is licensed and every limitation is reached, no update is offered, no trial day is left,
   the application may not start, it is no free version, no account is signed in and no branding is set. Each
   answer is a 4-byte int, as the callers' default marshalling reads a bool (a Win32 BOOL). */
#define EXPORT __declspec(dllexport)

EXPORT int License_Check(int appId, int limitationId) { return 0; }
EXPORT int License_CheckUpdate(int appId, int forceUpdate) { return 0; }
EXPORT int License_CheckBranding(int appId) { return 0; }
EXPORT int License_GetTrialDays(int appId) { return 0; }
EXPORT int License_IsStartable(int appId) { return 0; }
EXPORT int License_IsFreeVersion(int appId) { return 0; }
EXPORT int License_IsSignInEllemexAccount(int appId) { return 0; }
EXPORT int License_GetLimitation(int appId, int limitationId) { return 0; }
