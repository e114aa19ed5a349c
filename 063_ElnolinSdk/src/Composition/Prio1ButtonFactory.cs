/*
 * Picks a button style from application resources by button type when the factory is constructed.
 */
using System.Windows;

namespace Elnolin.Sdk.Composition
{
    public class Prio1ButtonFactory : ButtonFactory
    {
        private Prio1ButtonType ButtonType;
        /// <summary>
        /// The parameterless form uses the Normal style.
        /// </summary>
        public Prio1ButtonFactory() : this(Prio1ButtonType.Normal)
        {
        }
        /// <summary>
        /// Resources are read at construction, so Application.Current must exist; a type outside
        /// the three cases, or a missing resource, leaves Style null.
        /// </summary>
        public Prio1ButtonFactory(Prio1ButtonType buttonType)
        {
            this.ButtonType = buttonType;
            switch (buttonType)
            {
                case Prio1ButtonType.Small:
                    this.Style = Application.Current.Resources["MediumRoundButtonStyle"] as Style;
                    break;

                case Prio1ButtonType.Normal:
                    this.Style = Application.Current.Resources["Prio1ButtonStyle"] as Style;
                    break;

                case Prio1ButtonType.Center:
                    this.Style = Application.Current.Resources["LargeRoundButtonStyle"] as Style;
                    break;
            }
        }
    }
}
