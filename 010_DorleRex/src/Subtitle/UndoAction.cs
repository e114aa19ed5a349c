/*
 * Stores undo steps: UndoProperty is one recorded change that names its type, its property and the
 * values before and after, and UndoAction is an ordered list of them forming one undo or redo
 * step.
 */
using System.Collections.Generic;

namespace DorleRex.Subtitle
{

	/// <summary>
	/// Undo
	/// </summary>
	public class UndoProperty
	{
		public UndoType Type { get; set; }
		public string PropertyName { get; set; }

		public object OldValue { get; set; }
		public object NewValue { get; set; }

		public UndoProperty(UndoType type,string propertyName, object oldValue,object newValue)
		{
			this.Type = type;
			this.PropertyName = propertyName;
			this.OldValue = oldValue;
			this.NewValue = newValue;
		}
	}

	/// <summary>
	/// Undo
	/// </summary>
	public class UndoAction
	{
		private List<UndoProperty> propertyChangeList = new List<UndoProperty>();

		public void Add(UndoType type, string propName, object oldVal, object newVal)
		{
			propertyChangeList.Add(new UndoProperty(type,propName, oldVal, newVal));
		}

		public UndoProperty GetProperty(int index)
		{
			// Returns null for an index past the end instead of throwing.
			if (index >= propertyChangeList.Count)
			{
				return null;
			}
			return propertyChangeList[index];
		}

		public int PropertyCount()
		{
			return propertyChangeList.Count;
		}

	}

}
