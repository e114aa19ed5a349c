/*
 * Returns the custom header bar whose DataContext is the object given to GetCustomControl.
 * GetCustomControl stores that object in a field and then reads this[position]. GetInstance
 * filters the candidates from GetAllRelatedInstance against that field, so the field must be set
 * before the lookup runs.
 */
using System;
using System.Windows;

namespace Elnolin.Sdk.Indexers
{
	public sealed class CustomHeaderBarIndexer : IndexerBase<FrameworkElement>
	{
        private object dataContext;
        internal CustomHeaderBarIndexer()
        {
		}

		protected override FrameworkElement GetInstance(string viewMode)
		{
			var customControls = this.GetAllRelatedInstance(viewMode, "CustomHeaderBar");
            foreach (var one in customControls)
            {
                // The comparison is by reference, so an equal but different object gives no match
                // and the result is null.
                if(one.DataContext == this.dataContext)
                {
                    return one;
                }
            }
            return null;
		}

        public FrameworkElement GetCustomControl(string position, Object data)
        {
            if(position == null || data == null)
            {
                return null;
            }
            this.dataContext = data;
            return this[position];
        }
	}
}
