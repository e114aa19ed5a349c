/*
 * Holds undo data as an ordered list of property changes, each with a type, a property name and
 * old and new values; an UndoAction only appends changes and reads them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorleRex.Timeline.ViewModels
{
	public class UndoProperty
	{
		public UndoType Type { get; set; }

		public string PropertyName { get; set; }

		public object OldValue { get; set; }

		public object NewValue { get; set; }

		public UndoProperty(UndoType type, string propertyName, object oldValue, object newValue)
		{
			this.Type = type;
			this.PropertyName = propertyName;
			this.OldValue = oldValue;
			this.NewValue = newValue;
		}
	}

	public class UndoAction
	{
		public void Add(UndoType type, string propName, object oldVal, object newVal)
		{
			this.propertyChangeList.Add(new UndoProperty(type, propName, oldVal, newVal));
		}

		/// <summary>
		/// An index at or past the count returns null; a negative index is not checked, so the list
		/// throws.
		/// </summary>
		public UndoProperty GetProperty(int index)
		{
			if (index >= this.propertyChangeList.Count)
			{
				return null;
			}
			return this.propertyChangeList[index];
		}

		public int PropertyCount()
		{
			return this.propertyChangeList.Count;
		}

		private List<UndoProperty> propertyChangeList = new List<UndoProperty>();
	}
}
