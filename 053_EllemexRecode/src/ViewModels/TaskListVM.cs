/*
 * Keeps an observable list of tasks that all share one content template given at construction.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Ellemex.Recode.Helper;

namespace Ellemex.Recode.ViewModels
{
	public sealed class TaskListVM : ViewModelBase
	{
		public abstract class Task : NotifyPropertyBase
		{
			public abstract string Title { get; set; }

			public abstract string Description { get; set; }

			public DataTemplate ContentTemplate { get; set; }
		}

		private DataTemplate _template;

		public ObservableCollection<Task> Tasks { get; private set; }

		public TaskListVM(DataTemplate template)
		{
			Tasks = new ObservableCollection<Task>();
			_template = template;
		}

		public void AddTask(Task task, int index)
		{
			task.ContentTemplate = _template;
			// An index from 0 to Count-1 inserts there; anything else, such as -1 or Count,
			// appends.
			if (index >= 0 && index < Tasks.Count)
			{
				Tasks.Insert(index, task);
			}
			else
			{
				Tasks.Add(task);
			}
		}
	}
}
