using System;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// The one instance of T, made on first use.
    /// </summary>
    public static class Singleton<T> where T : class, new()
    {
        private static readonly Lazy<T> _instance = new Lazy<T>(() => new T());

        public static T Instance
        {
            get { return _instance.Value; }
        }
    }
}
