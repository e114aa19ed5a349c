/*
 * Lists the entries under one cloud parent into a shared item list, page by page. Calls are built
 * with the supplied factory, queued with the call manager, and each reply is handled on the given
 * dispatcher. In level mode it keeps requesting pages of up to 500 until the reported total is
 * reached, then reports that total and starts a preview listing in every child folder. Otherwise
 * it requests one page of nine and reports the server total. StopListEntries cancels the current
 * call and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Elnolin.Sdk.Helper.BackItUp;
using Ellemex.Framework;

namespace Elnolin.Sdk.ViewModels
{
    public class EnumEntries
    {
      private const int MaxEntriesNumber = 500;
      /// <summary>
      /// Only the reply to this most recent call is applied; replies to earlier or cancelled calls
      /// are dropped.
      /// </summary>
      private EntriesCall entriesCall;
      private long offset;
      private long total;
      private Func<string, long, long, EntriesCall> factory;
      private string condition;
      private bool displayLevel;
      private Dispatcher dispatcher;
      private IList<CloudItemViewModel> items;
      private Action<long> finishedAction;

      public EnumEntries(Func<string, long, long, EntriesCall> factory, string condition, bool displayLevel, Dispatcher dispatcher, IList<CloudItemViewModel> items, Action<long> finishedAction)
      {
        if (factory == null)
          throw new ArgumentNullException("factory");
        if (condition == null)
          throw new ArgumentNullException("condition");
        if (dispatcher == null)
          throw new ArgumentNullException("dispatcher");
        if (items == null)
          throw new ArgumentNullException("items");
        this.factory = factory;
        this.condition = condition;
        this.displayLevel = displayLevel;
        this.dispatcher = dispatcher;
        this.items = items;
        // The finish action is the only optional argument and is checked before each use.
        this.finishedAction = finishedAction;
      }

      public void StopListEntries()
      {
        if (this.entriesCall != null)
          this.entriesCall.IsCanceled = true;
        if (this.displayLevel)
        {
          // In level mode, child preview listings and pending thumbnail downloads are stopped
          // before the items are removed.
          foreach (CloudItemViewModel cloudItemViewModel in this.items)
          {
            if (cloudItemViewModel is CloudDirectoryViewModel directoryViewModel)
              directoryViewModel.StopListSubentries();
            else if (cloudItemViewModel is CloudFileViewModel cloudFileViewModel)
              cloudFileViewModel.StopGetThumbnail();
          }
        }
        // Resetting the paging state lets a later ListEntries start again from the first page.
        this.total = 0L;
        this.offset = 0L;
        this.items.Clear();
      }

      public void ListEntries()
      {
        long pageSize = 9;
        if (this.displayLevel)
        {
          // The first page asks for 500 because the total is not yet known; later pages ask for
          // what remains. With 1203 entries, for example, the pages are 500, 500 and 203.
          if (this.total > 0L)
            pageSize = Math.Min(500L, this.total - this.offset);
          else
            pageSize = 500L;
        }
        this.entriesCall = this.factory(this.condition, this.offset, pageSize);
        this.entriesCall.Callback = call => this.dispatcher.BeginInvoke((Action) (() =>
        {
          // A stop cancels entriesCall and a newer ListEntries replaces it, so a reply arriving
          // afterwards is ignored.
          if (this.entriesCall != call || this.entriesCall.IsCanceled)
            return;
          if (this.entriesCall.Entries != null)
          {
            foreach (Entry entry in this.entriesCall.Entries)
            {
              if (entry is Elnolin.Sdk.Helper.BackItUp.File file)
              {
                // Files already present with the same id are not added twice; directories are
                // added without this check.
                if (!this.items.Any<CloudItemViewModel>(cf => cf.Id == file.Id))
                  this.items.Add(new CloudFileViewModel(file));
              }
              else if (entry is Elnolin.Sdk.Helper.BackItUp.Directory directory)
                this.items.Add(new CloudDirectoryViewModel(directory));
            }
          }
          if (this.displayLevel)
          {
            // The total is taken from the first reply and stays fixed for the rest of the run.
            if (this.total <= 0L)
              this.total = this.entriesCall.Total;
            // The offset advances by the number of entries the reply says it returned.
            this.offset += this.entriesCall.Count;
            if (this.offset < this.total)
            {
              this.ListEntries();
            }
            else
            {
              if (this.finishedAction != null)
                this.finishedAction(this.total);
              // Child folders start their preview listings only after the whole level has been
              // read.
              foreach (CloudItemViewModel cloudItemViewModel in this.items)
              {
                if (cloudItemViewModel is CloudDirectoryViewModel directoryViewModel)
                  directoryViewModel.ListSubentries();
              }
            }
          }
          else if (this.finishedAction != null)
            this.finishedAction(this.entriesCall.Total);
        }), new object[0]);
        CallManager.Instance.QueueCall(this.entriesCall);
      }
    }
}
