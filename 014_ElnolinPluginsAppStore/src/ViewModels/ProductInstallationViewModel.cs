/*
 * Runs downloaded installer files on background work items. Install registers the path in
 * installingProducts, starts the file as a process, waits for it to exit, raises ProductInstalled
 * and deletes the file. IsInstalling answers, by product name, whether such a run is still in
 * progress. Both methods lock the same dictionary, which is the only state shared across threads.
 */
namespace Elnolin.Plugins.AppStore.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Library.Helper;
    using Elnolin.Sdk;
    using Elnolin.Sdk.ViewModels;

    [Export]
    public class ProductInstallationViewModel : ViewModelBase
    {
        /// <summary>
        /// Keys are installer paths, and each entry lives from registration until the run's finally
        /// block.
        /// </summary>
        private IDictionary<string, ProductInformation> installingProducts = new Dictionary<string, ProductInformation>();

        /// <summary>
        /// Occurs when [product installed].
        /// </summary>
        public event EventHandler<ProductInformationEventArgs> ProductInstalled;

        /// <summary>
        /// Installs 
        /// </summary>
        /// <param name="localPath">The local path of the IBDL file.</param>
        /// <param name="productInformation">The information of the product, e.g. license code or product name.</param>
        public void Install(string localPath, ProductInformation productInformation)
        {
            CustomThreadPool.QueueUserWorkItem(() =>
                {
                    // The registered flag makes a call that found the path already running leave
                    // the first call's entry in place when its own finally block runs.
                    var registered = false;
                    try
                    {
                        lock (this.installingProducts)
                        {
                            if (this.installingProducts.ContainsKey(localPath))
                            {
                                return;
                            }

                            this.installingProducts[localPath] = productInformation;
                            registered = true;
                        }

                        // WaitForExit blocks this worker thread until the installer ends, whatever
                        // its exit code.
                        var process = Process.Start(localPath);
                        process.WaitForExit();

                        // ProductInstalled is raised on the worker thread, so handlers must
                        // marshal any UI work themselves.
                        var handler = this.ProductInstalled;
                        if (handler != null)
                        {
                            handler(this, new ProductInformationEventArgs(localPath, productInformation));
                        }

                        // The file is deleted only after every handler returns; if a handler
                        // throws, the file stays.
                        File.Delete(localPath);
                    }
                    catch (Exception ex)
                    {
                        // Any failure is traced and swallowed. The event is then skipped if the
                        // failure came before it, and the file is kept.
                        MHStackTrace.Instance.Trace(ex);
                    }
                    finally
                    {
                        lock (this.installingProducts)
                        {
                            if (registered && this.installingProducts.ContainsKey(localPath))
                            {
                                this.installingProducts.Remove(localPath);
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// Determines whether [contains specified product name].
        /// </summary>
        /// <param name="productName">Name of the installation file.</param>
        /// <returns><c>true</c> if contains a product; otherwise, <c>false</c>.</returns>
        public bool IsInstalling(string productName)
        {
            lock (this.installingProducts)
            {
                // Matches product names case-insensitively against every run still registered.
                return this.installingProducts.Values.Where(productInformation => productInformation.Name.Equals(productName, StringComparison.OrdinalIgnoreCase)).Any();
            }
        }
    }
}
