using System;
using System.Reflection;

namespace SelleVan.Common
{
	/// <summary>
	/// Singleton implementation.
	/// </summary>
	public abstract class SingletonObject<T> where T : class
	{
		/// <summary>
		/// Instance singleton
		/// </summary>
		private static T _instance;

		/// <summary>
		/// BlackMagic flag -> controls if we have entered the FrontDoor for Instance construction
		/// </summary>
		private static bool _frontDoorEnter = false;

		/// <summary>
		/// Object to set as lock for instance synchronization
		/// </summary>
		private static object _instanceLock = new object();

		/// <summary>
		/// The ctor enforces the singleton property.
		/// </summary>
		protected SingletonObject()
		{
			// Only the Instance getter sets _frontDoorEnter, so direct construction fails, and so
			// does any later one once the instance exists.
			if (SingletonObject<T>._instance != null || !_frontDoorEnter)
			{
				throw new InvalidOperationException(string.Format("Singleton of type {0} already instantiated.", typeof(T)));
			}
		}

		/// <summary>
		/// Static property to get the singleton instance - thread safe
		/// </summary>
		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					//critical section
					lock (_instanceLock)
					{
						//double check if already instantiated by another thread
						if (_instance == null)
						{
							var ctor = GetObjectConstructor();
							try
							{
								// The flag is never reset, so after the first construction another
								// subclass instance made directly would pass the front-door part
								// of the check.
								_frontDoorEnter = true;
								_instance = ctor.Invoke(new object[] { }) as T; //instantiate
							}
							catch (Exception ex)
							{
								throw new InvalidOperationException(
									"The StaticSingleton couldnt be constructed, check if the type T has a default constructor",
									ex);
							}
						}
					}
				}

				return _instance; //return singleton instance
			}
		}

		/// <summary>
		/// Utility method to check if the object (T) has a private constructor
		/// otherwise the singleton pattern cannot be enforced as the user
		/// can simply create instances of the class T.
		/// </summary>
		private static ConstructorInfo GetObjectConstructor()
		{
			// Only a non-public parameterless constructor qualifies; a public one returns null
			// here and causes the exception below.
			var ctor = typeof(T).GetConstructor(
				 BindingFlags.NonPublic | BindingFlags.Instance,
				 null, new Type[0],
				 new ParameterModifier[0]);

			if (ctor == null)
				throw new InvalidOperationException(
					 String.Format(
					 "The object type {0} that you want to singleton doesnt have a private/protected constructor so the property cannot be enforced.",
					 typeof(T)));
			return ctor;
		}
	}
}
