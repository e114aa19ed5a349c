/*
 * Rendering target kinds, from D3DImage at zero to Direct3D11.
 */
namespace DorleRex.Helper
{
    public enum RenderingTargetType
    {
        D3DImage,
        WinHandle,
        Windowless,
        Direct3D11
    }
}
