// Stand-in for the maker's native OAuth library (NeOauth_* entry points) that EllemexOAuthAccountProvider
// drives. There is no sign-in service here: a handle keeps its settings, a status check and a sign-in
// end as with no connection (the callback reports a failed check), and a sign-out ends signed out.
using System;
using System.Collections.Generic;

namespace CalmeVan.NativeWrapper
{
    public static class EllemexOauthProxy
    {
        public delegate void NeOauthCallback(IntPtr pParameter, TOKEN token, USERINFO userInfo, bool bSignin, bool bCheckFailed);

        private sealed class Session
        {
            public NeOauthCallback Callback;
            public IntPtr CallbackParameter;
            public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
        }

        private static readonly object sync = new object();
        private static readonly Dictionary<IntPtr, Session> sessions = new Dictionary<IntPtr, Session>();
        private static long lastHandle;

        public static IntPtr NeOauth_Create()
        {
            lock (sync)
            {
                var handle = new IntPtr(++lastHandle);
                sessions[handle] = new Session();
                return handle;
            }
        }

        public static void NeOauth_SetCallBack(IntPtr handle, NeOauthCallback callback)
        {
            GetSession(handle).Callback = callback;
        }

        public static void NeOauth_SetCallBackParameter(IntPtr handle, IntPtr parameter)
        {
            GetSession(handle).CallbackParameter = parameter;
        }

        public static void NeOauth_SetConfigPath(IntPtr handle, string path) { Set(handle, "ConfigPath", path); }

        public static void NeOauth_SetClientName(IntPtr handle, string name) { Set(handle, "ClientName", name); }

        public static void NeOauth_SetClientKey(IntPtr handle, string key) { Set(handle, "ClientKey", key); }

        public static void NeOauth_SetClientSecret(IntPtr handle, string secret) { Set(handle, "ClientSecret", secret); }

        public static void NeOauth_SetLanguage(IntPtr handle, string language) { Set(handle, "Language", language); }

        public static void NeOauth_SetVersion(IntPtr handle, string version) { Set(handle, "Version", version); }

        public static void NeOauth_SetRedirectURL(IntPtr handle, string url, bool listen) { Set(handle, "RedirectURL", url); }

        /// <summary>No stored sign-in can be checked: the callback reports a failed check.</summary>
        public static bool NeOauth_CheckAccountStatus(IntPtr handle)
        {
            Report(handle, false, true);
            return false;
        }

        /// <summary>A sign-in fails as with no connection; a sign-out (false) ends signed out.</summary>
        public static bool NeOauth_SignIn(IntPtr handle, bool signIn)
        {
            Report(handle, false, signIn);
            return !signIn;
        }

        private static void Report(IntPtr handle, bool signedIn, bool checkFailed)
        {
            var session = GetSession(handle);
            session.Callback?.Invoke(session.CallbackParameter, new TOKEN(), new USERINFO(), signedIn, checkFailed);
        }

        private static void Set(IntPtr handle, string name, string value)
        {
            GetSession(handle).Settings[name] = value;
        }

        private static Session GetSession(IntPtr handle)
        {
            lock (sync)
            {
                Session session;
                if (!sessions.TryGetValue(handle, out session))
                {
                    throw new ArgumentException("Unknown OAuth handle.", "handle");
                }
                return session;
            }
        }
    }
}
