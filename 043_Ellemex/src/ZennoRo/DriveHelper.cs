/*
 * Watches for drives becoming ready or going away by polling. Start takes a snapshot of the ready
 * drive names and starts a background thread. Once a second, that thread reads the ready names
 * again. It raises DriveChanged with the newly appeared names and true, and with the vanished
 * names and false, then replaces the snapshot. Stop sets a flag the loop checks and aborts the
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace ZennoRo
{
    public class DriveHelper
    {
        public event DriveChangedEventhandler DriveChanged;
        private IEnumerable<string> _drivesNow;
        private bool _isStop;
        private Thread _thread;
        public void Start()
        {
            // Without a subscriber nothing is started, so handlers must be attached before Start
            // is called.
            if (this.DriveChanged == null)
            {
                return;
            }
            try
            {
                _drivesNow = DriveInfo.GetDrives().Where(o=>{ return o.IsReady; }).Select(o=>{ return o.Name;});
            }
            catch (Exception ex)
            {
                // If the initial drive query throws, the error is logged and no watcher thread is
                // started.
                LogHelper.Log(ex);
                return;
            }
            this._thread = new Thread(Scan);
            // Background, so the watcher does not keep the process alive on exit.
            this._thread.IsBackground = true;
            this._thread.Name = "Drive watch  ";
            this._isStop = false;
            this._thread.Start();
        }

        public void Stop()
        {
            this._isStop = true;
            try
            {
                if (this._thread != null && this._thread.IsAlive)
                {
                    this._thread.Abort();
                }
            }
            catch
            {
            }
        }
        
        
        private void Scan()
        {
            
            while (true)
            {
                if (this._isStop)
                    break;
                try
                { 
                   var readyDrives =  DriveInfo.GetDrives().Where(o=>{ return o.IsReady; }).Select(o=>{ return o.Name;}).ToList();

                   // Names ready now but absent from the last snapshot; e.g. a snapshot of C:\ and
                   // a new list of C:\ and E:\ yields E:\ as inserted.
                   var inserts = readyDrives.Except(_drivesNow);
                   if(CommonProvider.IsNotNull(inserts) && DriveChanged!=null)
                   {
                       DriveChanged(inserts.ToList(),true);
                   }
                   var moves = _drivesNow.Except(readyDrives);
                   if (CommonProvider.IsNotNull(moves) && DriveChanged != null)
                   {
                       DriveChanged(moves.ToList(), false);
                   }
                   // Both difference lists are materialised before this assignment, so replacing
                   // the snapshot here reports each change once.
                   _drivesNow = readyDrives;
                    
                }
                catch (Exception ex)
                {
                    LogHelper.Log(ex);
                } 
                Thread.Sleep(1000);
            }
            
           
        }

        /// <summary>
        /// Inverse of the stop flag, so it is true from construction until Stop is called.
        /// </summary>
        public bool IsProogressing
        {
            get { return !_isStop;  }
        }
    }
}
