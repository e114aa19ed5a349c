// Stand-in for the native LiveGuide's page, area and menu-tab ids that the Recode settings
// dialogs select (global names, as the program writes them bare). The numbers are this
// stand-in's own; the convert and edit-profile pages of the program write the same page
// numbers (3 convert, 2 rip) and tab 2 as numbers.
public enum OperationPage
{
    Settings = 1,
    RipDisc = 2,
    Convert_InputPath = 3
}

public enum OperationArea
{
    Settings_MenuTab = 1,
    MenuTab = 6
}

public enum OperationMenuTab
{
    General = 1,
    Encoding = 2
}
