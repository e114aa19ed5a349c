/*
 * Represents one SubId of an effect identified by its Guid, together with a visibility flag. Both
 * are fixed at construction and carried over by the copy constructor that Clone uses.
 */
using System;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// One preset (SubId) of an engine effect, read from the effect's XML description.
    /// </summary>
    public class SpecialEffect : EffectAsset
    {
        /// <summary>
        /// Exposed through the SubId override; being readonly, it cannot change after construction.
        /// </summary>
        private readonly int _subId;

        public SpecialEffect(string name, MediaTypes mediaType, Guid id, int subId, bool isVisible, bool canUse)
            : base(name, mediaType, id, canUse)
        {
            _subId = subId;
            IsVisible = isVisible;
        }

        public SpecialEffect(SpecialEffect effect)
            : base(effect)
        {
            _subId = effect._subId;
            IsVisible = effect.IsVisible;
        }

        public override int SubId
        {
            get { return _subId; }
        }

        public bool IsVisible { get; private set; }

        public override object Clone()
        {
            return new SpecialEffect(this);
        }
    }
}
