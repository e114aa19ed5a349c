/*
 * Gives each type T one lazily created instance, built through reflection from T's non-public
 * parameterless constructor. Instance uses double-checked locking. The protected base constructor
 * refuses to run unless Instance is doing the construction, so a type derived from
 * SingletonObject<T> cannot be built a second time with an ordinary new.
 */
using System;
using System.Reflection;

namespace DorleRex.Helper
{
    public abstract class SingletonObject<T> where T : class
    {
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Static fields are separate for each closed type T, so this lock and
                    // _instance belong to one T only. The second null check stops a thread that
                    // waited on the lock from building a second object.
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            ConstructorInfo ctor = GetObjectConstructor();

                            try
                            {
                                // Set before invoking so that the base constructor, which still
                                // sees _instance as null, lets the reflective call through.
                                _frontDoorEnter = true;
                                _instance = ctor.Invoke(new object[] { }) as T;
                            }
                            catch (Exception e)
                            {
                                // Any failure inside the constructor reaches callers wrapped in
                                // this InvalidOperationException.
                                throw new InvalidOperationException(
                                    "The StaticSingleton couldnt be constructed, check if the type T has a default constructor",
                                    e);
                            }
                        }
                    }
                }

                return _instance;
            }
        }

        private static ConstructorInfo GetObjectConstructor()
        {
            // Only NonPublic instance constructors are searched, so a type whose parameterless
            // constructor is public fails here.
            ConstructorInfo constructorInfo = typeof(T).GetConstructor(
                BindingFlags.Instance | BindingFlags.NonPublic,
                null,
                new Type[0],
                new ParameterModifier[0]);
            if (constructorInfo == null)
            {
                throw new InvalidOperationException(
                    string.Format(
                        "The object type {0} that you want to singleton doesnt have a private/protected constructor so the property cannot be enforced.",
                        typeof(T)));
            }
            return constructorInfo;
        }

        private static T _instance;

        private static bool _frontDoorEnter = false;

        protected SingletonObject()
        {
            if (_instance != null || !_frontDoorEnter)
            {
                throw new InvalidOperationException(string.Format("Singleton of type {0} already instantiated.",
                    typeof(T)));
            }
        }

        private static object _instanceLock = new object();
    }
}
