/*
 * Adds picker extension helpers: two report an exception through Trace.Fail, and two IndexOf
 * overloads find the position of a view model whose DataModel matches a given data item.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ellemex.Framework.Picker.DataModel;
using Ellemex.Framework.Picker.ViewModels;


namespace Ellemex.Framework.Picker.DataLibrary
{
    internal static class CustomExtensions
    {
        public static void Assert(this System.Exception ex)
		{
			System.Diagnostics.Trace.Fail(ex.ToString());
		}
		
		public static void Assert(this System.Exception ex, string message)
		{
			System.Diagnostics.Trace.Fail(message, ex.ToString());
		}
		
		/// <summary>
		/// Walks the collection in order and returns the zero-based position of the first item
		/// whose DataModel equals dataItem by ==. It returns -1 when nothing matches, and also when
		/// enumeration throws, after logging the exception.
		/// </summary>
		public static int IndexOf(this IEnumerable<FileItemViewModel> collection, FileItemDataModel dataItem)
        {
			try{
				var index = 0;
				foreach(var item in collection){
					if (item.DataModel == dataItem) {
						return index;
					}
					
					index++;
				}
				
				// Not Found
				return -1;
			}catch(Exception e){
				Trace.TraceInformation(e.ToString());
			}
			
			return -1;
        }
		
		public static int IndexOf(this IEnumerable<FolderItemViewModel> collection, FileItemDataModel dataItem)
        {
			try{
				var index = 0;
				foreach(var item in collection){
					if (item.DataModel == dataItem) {
						return index;
					}
					
					index++;
				}
				
				// Not Found
				return -1;
			}catch(Exception e){
				Trace.TraceInformation(e.ToString());
			}
			
			return -1;
        }
    }
}
