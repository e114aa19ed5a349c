/*
 * Lists the video renderer choices for the player. Each value except Undefined carries a Platform
 * attribute string. The mixing-mode and normal-mode variants reuse the string of their base VMR7
 * or VMR9 value, so that string alone does not separate them.
 */
using System.Windows.Forms;
using Ellemex.Library.Helper;

namespace Elnolin.Helper {
    public enum PlayerVideoRenderer {
        [Platform("NMPC.Settings.Value.Selected.Renderer.Default..{F19081A0-9AE0-482F-ADB3-D2243EE64A66}")]
        Default,

        [Platform("NMPC.Settings.Value.Selected.Renderer.Enhanced.Video.Renderer..{84C50BA1-E121-4688-8F54-B0EDCF6893D0}")]
        EnhancedVideo,

        [Platform("NMPC.Settings.Value.Selected.Renderer.Video.Mixing.Renderer.7..{C4BD9401-FF75-4592-AEF4-2EC3818FF5EC}")]
        VMR7,

        /// <summary>
        /// Has the same attribute string as VMR7 and VMR7NormalMode, so only the enum value tells
        /// the three apart.
        /// </summary>
        [Platform("NMPC.Settings.Value.Selected.Renderer.Video.Mixing.Renderer.7..{C4BD9401-FF75-4592-AEF4-2EC3818FF5EC}")]
        VMR7MixingMode,

        [Platform("NMPC.Settings.Value.Selected.Renderer.Video.Mixing.Renderer.7..{C4BD9401-FF75-4592-AEF4-2EC3818FF5EC}")]
        VMR7NormalMode,

        [Platform("NMPC.Settings.Value.Selected.Renderer.Video.Mixing.Renderer.9..{5498CF23-2B1A-4399-A3EF-BA3DE0F112EE}")]
        VMR9,

        [Platform("NMPC.Settings.Value.Selected.Renderer.Video.Mixing.Renderer.9..{5498CF23-2B1A-4399-A3EF-BA3DE0F112EE}")]
        VMR9MixingMode,

        [Platform("NMPC.Settings.Value.Selected.Renderer.Video.Mixing.Renderer.9..{5498CF23-2B1A-4399-A3EF-BA3DE0F112EE}")]
        VMR9NormalMode,

        /// <summary>
        /// Has no Platform attribute, unlike every other member.
        /// </summary>
        Undefined,
    }
}
