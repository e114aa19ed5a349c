/*
 * Declares four inheritable attached properties that let a container set item styles and a
 * grouping mode once for every element beneath it. Each is registered with Inherits set, so a
 * value set on an ancestor flows down the element tree until a nearer element sets its own. The
 * paired static Get and Set methods follow the naming XAML needs for attached-property syntax, and
 * all of them reject a null target before touching the property system.
 */
using Elnolin.Native.UserInterface;
using System;
using System.Windows;

namespace Elnolin.Sdk.Helper
{
    public static class StackViewHelper
    {
        /// <summary>
        /// No default value is supplied, so when no ancestor sets this style it reads as null.
        /// </summary>
        public static readonly DependencyProperty SingleImageContainerStyleProperty =
            DependencyProperty.RegisterAttached(
                name: "SingleImageContainerStyle",
                propertyType: typeof(Style),
                ownerType: typeof(StackViewHelper),
                defaultMetadata: new FrameworkPropertyMetadata { Inherits = true });
        /// <summary>
        /// Returns the local value if one is set, otherwise the nearest ancestor's value, otherwise
        /// null; the cast holds because the registration fixes the type to Style.
        /// </summary>
        public static Style GetSingleImageContainerStyle( DependencyObject target )
        {
            if ( target is null ) {
                throw new ArgumentNullException( nameof( target ) );
            }
            return (Style)target.GetValue( SingleImageContainerStyleProperty );
        }
        /// <summary>
        /// Passing null stores null as a local value, which hides any inherited style instead of
        /// restoring it.
        /// </summary>
        public static void SetSingleImageContainerStyle( DependencyObject target, Style value )
        {
            if ( target is null ) {
                throw new ArgumentNullException( nameof( target ) );
            }
            target.SetValue( SingleImageContainerStyleProperty, value );
        }

        /// <summary>
        /// Registered like the other style properties, so a value set high in the tree reaches
        /// every descendant that reads it.
        /// </summary>
        public static readonly DependencyProperty ItemsUnitTextStyleProperty =
            DependencyProperty.RegisterAttached(
                name: "ItemsUnitTextStyle",
                propertyType: typeof(Style),
                ownerType: typeof(StackViewHelper),
                defaultMetadata: new FrameworkPropertyMetadata { Inherits = true });
        public static Style GetItemsUnitTextStyle( DependencyObject target )
        {
            if ( target is null ) {
                throw new ArgumentNullException( nameof( target ) );
            }
            return (Style)target.GetValue( ItemsUnitTextStyleProperty );
        }
        public static void SetItemsUnitTextStyle( DependencyObject target, Style value )
        {
            if ( target is null ) {
                throw new ArgumentNullException( nameof( target ) );
            }
            target.SetValue( ItemsUnitTextStyleProperty, value );
        }

        /// <summary>
        /// Another inheriting style property with the same null-when-unset behavior as the two
        /// above it.
        /// </summary>
        public static readonly DependencyProperty StackViewTextStyleProperty =
            DependencyProperty.RegisterAttached(
                name: "StackViewTextStyle",
                propertyType: typeof(Style),
                ownerType: typeof(StackViewHelper),
                defaultMetadata: new FrameworkPropertyMetadata { Inherits = true });

        public static Style GetStackViewTextStyle( DependencyObject target )
        {
            if ( target is null ) {
                throw new ArgumentNullException( nameof( target ) );
            }
            return (Style)target.GetValue( StackViewTextStyleProperty );
        }

        public static void SetStackViewTextStyle( DependencyObject target, Style value )
        {
            if ( target is null ) {
                throw new ArgumentNullException( nameof( target ) );
            }
            target.SetValue( StackViewTextStyleProperty, value );
        }

        /// <summary>
        /// Uses the same inheriting registration as the style properties, so one grouping mode set
        /// on a container applies to every element beneath it.
        /// </summary>
        public static readonly DependencyProperty GroupingModeProperty =
            DependencyProperty.RegisterAttached( name: "GroupingMode", propertyType: typeof(MediaItemGroupingMode), ownerType: typeof(StackViewHelper), defaultMetadata: new FrameworkPropertyMetadata { Inherits = true } );

        public static MediaItemGroupingMode GetGroupingMode( DependencyObject obj )
        {
            if ( obj is null ) {
                throw new ArgumentNullException( nameof( obj ) );
            }
            // The unboxing cast is sound because SetValue refuses values that are not of the
            // registered type.
            return (MediaItemGroupingMode)obj.GetValue( GroupingModeProperty );
        }

        public static void SetGroupingMode( DependencyObject obj, MediaItemGroupingMode value )
        {
            if ( obj is null ) {
                throw new ArgumentNullException( nameof( obj ) );
            }
            obj.SetValue( GroupingModeProperty, value );
        }
    }
}
