/*
 * Holds a burning model plus an engine and a context built on that same model, all created
 * together in the constructor. It uses them to show two modal disc dialogs owned by the
 * application's main window, and to read the total capacity of the disc in the drive whose mount
 * ID matches a given letter. Dispose and the finalizer both release the engine and then the model,
 * and only the first call does so.
 */
using BackItUp.NLogger;
using Ellemex.Framework.Burn.BurnAPIModel;
using Ellemex.Framework.Burn.UI;
using Ellemex.Framework.Burn.ViewModel;
using System;
using System.Diagnostics;
using System.Windows;

namespace BackItUp.Infrastructure.Burn
{
    public class BurnAPIWrapper : IDisposable
    {
        #region Constructors & Destructor

        public BurnAPIWrapper()
        {
            burnModel = new BurnAPIBurnModel();
            // The engine and the context both take the model, so the model must be created first.
            burnEngine = new BurnEngine(burnModel);
            burnContext = new BurnContext(burnModel);
        }

        ~BurnAPIWrapper()
        {
            Dispose(false);
        }

        #endregion

        #region Others

        public void ShowEraseDiscDialog()
        {
            try
            {
                Window eraseDiskWindow = new EraseDiscDialogWindow(burnEngine, burnContext);
                // The dialog is owned by the main window, so Application.Current and its
                // MainWindow must exist when this is called; ShowDialog blocks until the dialog
                // closes.
                eraseDiskWindow.Owner = Application.Current.MainWindow;
                eraseDiskWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("ShowEraseDiscDialog Failed", ex);
            }
        }

		public void ShowDiscInfoDialog()
		{
			// Unlike the erase dialog, this one has no catch, so any exception here reaches the
			// caller.
			Window discInfoWindow = new DiscInfoDialogWindow(burnEngine, burnContext);
			discInfoWindow.Owner = Application.Current.MainWindow;
			discInfoWindow.ShowDialog();

		}

		/// <summary>
		/// Returns 0 when no device's mount ID matches the letter (case-insensitive) or the
		/// matching drive has no disc; if more than one device matches with a disc, the last one
		/// seen wins.
		/// </summary>
		public long GetDiscCapacity(string letter)
        {
            long capacity = 0;

            try
            {
                Trace.WriteLine("GetDiscCapacity   letter:" + letter);

                // Walks the Devices view forward from its current position; MoveCurrentToNext
                // returns false once it passes the last item.
                while (burnEngine.Devices.MoveCurrentToNext())
                {
                    OpticalDevice opticalDevice = burnEngine.Devices.CurrentItem as OpticalDevice; 
					if (string.Equals(opticalDevice.UniqueMountID,
                                      letter,
                                      StringComparison.CurrentCultureIgnoreCase))
                    {
                        OpticalMedia opticalMedia = opticalDevice.CurrentDiscInDrive;
                        if (null != opticalMedia)
                        {
                            Trace.WriteLine("totalCapacity:" + opticalMedia.Capacity.totalCapacity.Bytes);
							capacity = opticalMedia.Capacity.totalCapacity.Bytes;
                        }
                    }
                }
				// Puts the current position back before the first item, so the next call's loop
				// starts at the first device again instead of finding the view already past the
				// end.
				burnEngine.Devices.MoveCurrentToPosition(-1);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("GetDiscCapacity Failed", ex);
                return capacity;
            }
            return capacity;
        }
        #endregion

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            // Resources were released above, so the finalizer is not needed for this object.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool bdisposing)
        {
            // The isDisposed flag makes every call after the first one do nothing; the engine is
            // released before the model it was built on.
            if (this.isDisposed != true)
            {
                if (this.burnEngine != null)
                {
                    this.burnEngine.Dispose();
                    this.burnEngine = null;
                }

                if (this.burnModel != null)
                {
                    this.burnModel.Dispose();
                    this.burnModel = null;
                }
            }

            this.isDisposed = true;
        }

        #endregion
        #region Private Fields

        private IBurnModel burnModel;
        private BurnEngine burnEngine;
		private BurnContext burnContext;
		private bool isDisposed;

        #endregion
    }
}
