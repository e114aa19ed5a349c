/*
 * Lists start page menu variants, distinguishing continue menus for capture, editing, burning and
 * recording from the new and explorer menus for editing.
 */
namespace SelleVan
{
    public enum StartPageType
    {
        NormalMenu=0,
        CaptureToHardDiscContinueMenu = 1,
        EditContinueMenu = 2,
        BurnContinueMenu = 3,
        RecordToDiscContinueMenu = 4,
        EditNewMenu = 5,
        EditCaptureNewMenu = 6,
        EditExplorerMenu = 7,
        EditShootingNewMenu = 8
    }
}
