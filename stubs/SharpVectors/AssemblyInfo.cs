// Stand-in for the XAML namespace that the SharpVectors SVG library declares for its WPF controls.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://sharpvectors.codeplex.com/svgc/", "SharpVectors.Converters")]
