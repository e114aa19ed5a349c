/*
 * Exposes callbacks that pages in the embedded browser call from script. ComVisible is needed so
 * the WinForms WebBrowser can accept an instance as its ObjectForScripting. Each callback looks up
 * what it needs from the composition container at call time and does nothing when there is no
 * export. Store navigation, purchases and photobook events go to IAppStore, login state goes to
 * IUserAuthentication, and product creation runs command factories exported under contract names.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Ellemex.License;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.AppStore.ViewModels
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public class ScriptObject
    {
        private const string SessionCookieFormatter = "NCSS={0}; path=/; domain=.shop.example";

        /// <summary>
        /// Read only when a purchase needs the browser's current cookies. A null value is tolerated
        /// and yields an empty cookie string.
        /// </summary>
        private readonly WebBrowser pagesContainer;

        public ScriptObject(WebBrowser pagesContainer)
        {
            this.pagesContainer = pagesContainer;
        }

        public void OnUserLoggedOn(string sessionId, string token)
        {
            IUserAuthentication userAuthentication = CompositionHelper.Default.Container.GetExportedValueOrDefault<IUserAuthentication>();
            if (userAuthentication != null)
            {
                // Wraps the session id in a cookie string whose path and domain are fixed. The
                // invariant culture inserts the id unchanged, so id abc gives NCSS=abc followed by
                // the fixed attributes.
                userAuthentication.ForwardSession(string.Format(System.Globalization.CultureInfo.InvariantCulture, SessionCookieFormatter, sessionId), token, false);
            }
        }

        public void OnUserLoggedOut()
        {
            IUserAuthentication userAuthentication = CompositionHelper.Default.Container.GetExportedValueOrDefault<IUserAuthentication>();
            // Log-off is skipped when no user is authenticated, so a second logout callback does
            // nothing.
            if (userAuthentication != null && userAuthentication.IsAuthenticated)
            {
                userAuthentication.LogOff(false);
            }
        }

        public void OnProductPurchased(string productName, string pathForDownload, string license)
        {
            IAppStore appStoreViewModel = CompositionHelper.Default.Container.GetExportedValueOrDefault<IAppStore>();
            if (appStoreViewModel != null)
            {
                // Takes the browser's cookie string and turns every semicolon into a comma, so
                // "a=1; b=2" becomes "a=1, b=2". It falls back to empty when there is no browser,
                // no document or no cookie.
                var cookie = (this.pagesContainer != null && (this.pagesContainer.Document != null && !string.IsNullOrEmpty(this.pagesContainer.Document.Cookie)) ? this.pagesContainer.Document.Cookie.Replace(';', ',') : string.Empty);
                // The fifth argument is true exactly when pathForDownload is null or empty.
                appStoreViewModel.Purchase(productName, pathForDownload, license, false, string.IsNullOrEmpty(pathForDownload), cookie);
            }
        }

        public void OnReloadStore()
        {
            IAppStore appStoreViewModel = CompositionHelper.Default.Container.GetExportedValueOrDefault<IAppStore>();
            if (appStoreViewModel != null)
            {
                appStoreViewModel.NavigateTo(WebLinkId.EllemexStore, -1, string.Empty, StoreLinkType.None);
            }
        }

        public void OnPhotobookPurchased(string referenceIds)
        {
            IAppStore appStoreViewModel = CompositionHelper.Default.Container.GetExportedValueOrDefault<IAppStore>();
            if (appStoreViewModel != null)
			{
			    appStoreViewModel.OnPhotobookPurchased(referenceIds);
			}
        }

        public void OnPhotobookCountryMismatch()
        {
            IAppStore appStoreViewModel = CompositionHelper.Default.Container.GetExportedValueOrDefault<IAppStore>();
            if (appStoreViewModel != null)
            {
                appStoreViewModel.OnPhotobookCountryMismatch();
            }
        }

        public void OnCreatePhotoProduct()
        {
            // A second script entry point that runs the same photobook creation command.
            this.OnCreatePhotobook();
        }

        public void OnCreatePhotobook()
        {
            // The command comes from a factory exported under a contract name. The factory
            // receives a null selection provider and the command runs with a null parameter. When
            // the factory is not exported, nothing happens.
            Func<ISelectionProvider, ICommand> photoCreationCommand = CompositionHelper.Default.Container.GetExportedValueOrDefault<Func<ISelectionProvider, ICommand>>("CreatePhotoproductPhotobookCommand");
            if (photoCreationCommand != null)
            {
                photoCreationCommand(null).Execute(null);
            }
        }

        public void OnCreateCard()
        {
            Func<ISelectionProvider, ICommand> photoCreationCommand = CompositionHelper.Default.Container.GetExportedValueOrDefault<Func<ISelectionProvider, ICommand>>("CreatePhotoproductCardCommand");
            if (photoCreationCommand != null)
            {
                photoCreationCommand(null).Execute(null);
            }
        }

        public void OnCreateCalendar()
        {
            Func<ISelectionProvider, ICommand> photoCreationCommand = CompositionHelper.Default.Container.GetExportedValueOrDefault<Func<ISelectionProvider, ICommand>>("CreatePhotoproductCalendarCommand");
            if (photoCreationCommand != null)
            {
                photoCreationCommand(null).Execute(null);
            }
        }

        public void OnAdvertiseExtension(string topicId, string genIdExtension, int linkType, int requiresRunningNumber)
        {
            int id;
            // If topicId is not an integer, the whole call does nothing. linkType 0 opens an
            // external web link, 2 navigates the store with the VideoPass link type, and 1 or any
            // other value navigates the store with no link type.
            if (int.TryParse(topicId, out id))
            {
                if (linkType == 0)
                {
                    // Any nonzero requiresRunningNumber counts as true. The web link is disposed
                    // as soon as OpenPage returns.
                    using (var webLink = WebLinkHelper.CreateWebLink(id, requiresRunningNumber == 0 ? false : true))
                    {
                        webLink.OpenPage();
                    }
                }
                else if (linkType == 1)
                {
                    IAppStore appStoreViewModel = CompositionHelper.Default.Container.GetExportedValueOrDefault<IAppStore>();
                    if (appStoreViewModel != null)
                    {
                        appStoreViewModel.NavigateTo((WebLinkId)id, -1, string.Empty, StoreLinkType.None);
                    }
                }
                else if (linkType == 2)
                {
                    IAppStore appStoreViewModel = CompositionHelper.Default.Container.GetExportedValueOrDefault<IAppStore>();
                    if (appStoreViewModel != null)
                    {
                        // For example, topicId "42" with linkType 2 and requiresRunningNumber 1
                        // navigates to WebLinkId 42 with VideoPass and the flag set to true.
                        appStoreViewModel.NavigateTo((WebLinkId)id, -1, string.Empty, StoreLinkType.VideoPass, requiresRunningNumber == 0 ? false : true);
                    }
                }
                else
                {
                    IAppStore appStoreViewModel = CompositionHelper.Default.Container.GetExportedValueOrDefault<IAppStore>();
                    if (appStoreViewModel != null)
                    {
                        appStoreViewModel.NavigateTo((WebLinkId)id, -1, string.Empty, StoreLinkType.None);
                    }
                }
            }
        }
    }
}
