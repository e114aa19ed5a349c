using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Base of the SDK's view models: a DependencyObject that raises PropertyChanged. A property
    /// marked with <see cref="PropertyDependencyAttribute"/> is reported as changed whenever one of
    /// the properties it names is reported.
    /// </summary>
    public class ViewModelBase : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Marks a property whose value depends on the named properties of the same object.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
        public sealed class PropertyDependencyAttribute : Attribute
        {
            public PropertyDependencyAttribute(params string[] propertyNames)
            {
                PropertyNames = propertyNames ?? new string[0];
            }

            public string[] PropertyNames { get; private set; }
        }

        // Per type: property name -> names of the properties that depend on it.
        private static readonly ConcurrentDictionary<Type, Dictionary<string, List<string>>> dependencies =
            new ConcurrentDictionary<Type, Dictionary<string, List<string>>>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The program's main view model, as the composition container exports it.
        /// </summary>
        public IMainViewModel MainView
        {
            get { return CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>(); }
        }

        /// <summary>
        /// Reports each named property, and every property that depends on it, as changed.
        /// </summary>
        public void ReportPropertyChanged(params string[] propertyNames)
        {
            if (propertyNames == null)
            {
                return;
            }

            var reported = new HashSet<string>();
            foreach (var propertyName in propertyNames)
            {
                Report(propertyName, reported);
            }
        }

        public void ReportPropertyChanged<T>(Expression<Func<T>> property)
        {
            var member = property.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must name a property.", nameof(property));
            }

            ReportPropertyChanged(member.Member.Name);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Report(string propertyName, HashSet<string> reported)
        {
            // Each property is reported once per call, so dependency cycles end.
            if (!reported.Add(propertyName ?? string.Empty))
            {
                return;
            }

            OnPropertyChanged(propertyName);

            List<string> dependents;
            if (propertyName != null && GetDependencies(GetType()).TryGetValue(propertyName, out dependents))
            {
                foreach (var dependent in dependents)
                {
                    Report(dependent, reported);
                }
            }
        }

        private static Dictionary<string, List<string>> GetDependencies(Type type)
        {
            return dependencies.GetOrAdd(type, t =>
            {
                var map = new Dictionary<string, List<string>>();
                foreach (var property in t.GetProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    foreach (PropertyDependencyAttribute attribute in property.GetCustomAttributes(typeof(PropertyDependencyAttribute), true))
                    {
                        foreach (var source in attribute.PropertyNames)
                        {
                            List<string> list;
                            if (!map.TryGetValue(source, out list))
                            {
                                map[source] = list = new List<string>();
                            }

                            if (!list.Contains(property.Name))
                            {
                                list.Add(property.Name);
                            }
                        }
                    }
                }

                return map;
            });
        }
    }
}
