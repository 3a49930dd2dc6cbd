// Stand-in for the Blend SDK drawing assembly: maps its XAML namespace onto the stand-in shapes.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]
