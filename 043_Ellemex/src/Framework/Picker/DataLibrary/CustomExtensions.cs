/*
 * Provides trace helpers for exceptions and searches that find the position of a view model whose
 * DataModel is a given data item, in a sequence of file or folder view models.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ellemex.Framework.Picker.DataModel;
using Ellemex.Framework.Picker.ViewModels;

namespace Ellemex.Framework.Picker.DataLibrary
{
  static class CustomExtensions
  {
    /// <summary>
    /// Sends the exception's full text to Trace.Fail so that it reaches the configured trace
    /// listeners.
    /// </summary>
    public static void Assert( this Exception ex )
    {
      Trace.Fail(ex.ToString());
    }

    public static void Assert( this Exception ex, string message )
    {
      Trace.Fail(message, ex.ToString());
    }

    /// <summary>
    /// Compares by reference, so a distinct but equal data item is not found. Returns the
    /// zero-based position of the first match, or -1 when nothing matches or enumeration throws; in
    /// that case the exception is only traced.
    /// </summary>
    public static int IndexOf( this IEnumerable<FileItemViewModel> collection, FileItemDataModel dataItem )
    {
      try
      {
        int i = 0;
        foreach (FileItemViewModel vm in collection)
        {
          if ((object)vm.DataModel == (object)dataItem) return i;
          i++;
        }
        return -1;
      }
      catch (Exception e)
      {
        Trace.TraceInformation(e.ToString());
      }

      return -1;
    }

    /// <summary>
    /// Works the same way as the file version, but over folder view models.
    /// </summary>
    public static int IndexOf( this IEnumerable<FolderItemViewModel> collection, FileItemDataModel dataItem )
    {
      try
      {
        int i = 0;
        foreach (FolderItemViewModel vm in collection)
        {
          if ((object)vm.DataModel == (object)dataItem) return i;
          i++;
        }
        return -1;
      }
      catch (Exception e)
      {
        Trace.TraceInformation(e.ToString());
      }

      return -1;
    }
  }
}
