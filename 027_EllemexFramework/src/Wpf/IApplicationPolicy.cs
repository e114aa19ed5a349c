using System;
using System.Globalization;
using Ellemex.Framework.Policy;
using Ellemex.Framework.Toolkit;
using Ellemex.License;

namespace Ellemex.Framework.Wpf
{
    /// <summary>
    /// The licence policy an <see cref="EllemexApplication"/> starts with.
    /// </summary>
    public interface IApplicationPolicy
    {
        EllemexApplicationId AppId { get; }

        /// <summary>
        /// Hands the application to the policy before <see cref="Initialize"/>.
        /// </summary>
        void Attach(ILicensedApplication application);

        bool Initialize();

        bool Uninitialize();

        CultureInfo GetStartupCulture();

        string GetApplicationId();

        ApplicationFlavour GetFlavour();

        object GetUnderlyingObject(string name);
    }
}
