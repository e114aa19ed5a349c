using System.Windows;

// The default styles of DorleRex's own controls (the colour picker) are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
