using System;
using System.Linq.Expressions;
using System.Windows;

namespace Elnolin.Helper
{
    /// <summary>
    /// Registers a dependency property named after the property the expression reads
    /// (e.g. o => o.GroupCollectionView), of that property's type, owned by TOwner.
    /// </summary>
    public static class DependencyPropertyFactory
    {
        public static DependencyProperty Register<TOwner, TValue>(Expression<Func<TOwner, TValue>> property)
            where TOwner : DependencyObject
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            var member = property.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must read a property.", "property");
            }

            return DependencyProperty.Register(member.Member.Name, typeof(TValue), typeof(TOwner), new PropertyMetadata(default(TValue)));
        }
    }
}
