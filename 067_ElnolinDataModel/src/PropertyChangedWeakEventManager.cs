/*
 * Weak-event manager for PropertyChanged built on WPF's WeakEventManager, so a source does not
 * keep listeners registered through AddListener alive. One manager instance for each closed type T
 * is created lazily and registered with SetCurrentManager. The base class calls StartListening and
 * StopListening to hook and unhook the source's PropertyChanged, and each raised event reaches the
 * registered listeners through DeliverEvent.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

// Resharper disable once CheckNamespace
namespace Elnolin.DataModel
{
	public class PropertyChangedWeakEventManager<T> : WeakEventManager where T : class
	{
		[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "This is defined by Microsoft design")]
		public static void AddListener(T source, IWeakEventListener listener)
		{
			CurrentManager.ProtectedAddListener(source, listener);
		}

		[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "This is defined by Microsoft design")]
		public static void RemoveListener(T source, IWeakEventListener listener)
		{
			CurrentManager.ProtectedRemoveListener(source, listener);
		}

		/// <summary>
		/// Throws NotImplementedException when the source is not a T or does not implement
		/// INotifyPropertyChanged, so AddListener works only with such sources.
		/// </summary>
		protected override void StartListening(object source)
		{
			T typedSource = source as T;

			if (typedSource != null)
			{
				INotifyPropertyChanged notifyPropertyChanged = typedSource as INotifyPropertyChanged;
				if (notifyPropertyChanged != null)
				{
					notifyPropertyChanged.PropertyChanged += OnPropertyChanged;
					return;
				}
			}

			throw new NotImplementedException();
		}

		protected override void StopListening(object source)
		{
			T typedSource = source as T;

			if (typedSource != null)
			{
				INotifyPropertyChanged notifyPropertyChanged = typedSource as INotifyPropertyChanged;
				if (notifyPropertyChanged != null)
				{
					notifyPropertyChanged.PropertyChanged -= OnPropertyChanged;
					return;
				}
			}

			throw new NotImplementedException();
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			DeliverEvent(sender, e);
		}

		/// <summary>
		/// Looked up by the closed generic type, so each T gets its own manager.
		/// </summary>
		private static PropertyChangedWeakEventManager<T> CurrentManager
		{
			get
			{
				Type type = typeof(PropertyChangedWeakEventManager<T>);

				PropertyChangedWeakEventManager<T> currentManager = GetCurrentManager(type) as PropertyChangedWeakEventManager<T>;

				if (currentManager == null)
				{
					currentManager = new PropertyChangedWeakEventManager<T>();
					SetCurrentManager(type, currentManager);
				}

				return currentManager;
			}
		}
	}
}
