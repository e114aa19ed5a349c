namespace Elnolin.Views
{
   using System.Windows.Controls;

   /// <summary>
   /// The hub's music browsing screen. The first commit names it only in its siblings' trace marks
   /// (typeof(...).FullName); no XAML of it exists, so it shows nothing.
   /// </summary>
   public class MusicBrowsingView : UserControl
   {
   }
}
