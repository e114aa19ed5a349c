/*
 * Pairs a button caption with its icon set, without building any control.
 */
namespace Elnolin.Sdk.Composition
{
    public class ButtonFactoryDescription : IButtonFactoryDescription
    {
        public string Caption { get; set; }

        public IButtonIconSet Icons { get; set; }
    }
}
