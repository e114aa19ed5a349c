/*
 * Describes one camera angle as a number and a display name; two instances are equal when both
 * match, and the hash uses the number alone, which equal instances always share.
 */
namespace PlaybackLibrary
{
    /// <summary>
    /// A camera angle of the current title.
    /// </summary>
    public class AngleInfo
    {
        public AngleInfo(int number, string name)
        {
            this.Number = number;
            this.Name = name;
        }

        public int Number { get; private set; }

        public string Name { get; private set; }

        public override bool Equals(object obj)
        {
            AngleInfo other = obj as AngleInfo;
            return other != null && other.Number == this.Number && other.Name == this.Name;
        }

        public override int GetHashCode()
        {
            return this.Number;
        }
    }
}
