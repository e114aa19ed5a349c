/*
 * Event data for a file change: the reason, the affected item's key and the new IFile object.
 * Values can only be set through the constructor.
 */
using System;

namespace Ellemex.Framework.Picker.DataModel
{
	internal class FileDataChangedEventArgs : EventArgs
	{
		public FileDataChangedEventArgs(FileDataChangedReason reason, string key, IFile newObject)
		{
			Reason = reason;
			Key = key;
			NewObject = newObject;
		}

		public FileDataChangedReason Reason { get; private set; }
		public string Key { get; private set; }
		public IFile NewObject { get; private set; }
	}
}
