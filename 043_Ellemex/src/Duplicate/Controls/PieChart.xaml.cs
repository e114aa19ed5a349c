/*
 * Pie chart control that turns the relative Value of each PieChartItem into a wedge of a circle
 * with radius 80, and publishes the drawing as the PieChartImage image source. The control is its
 * own DataContext, so XAML bindings read PieChartImage, CenterText and the percentage properties
 * directly from it. On Loaded, Reflesh makes sure Items exists and redraws. Nothing watches the
 * collection, so callers that change Items must call Reflesh again. The percentage properties are
 * plain properties, so ReportPropertiesChanged must run after they are set.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Ellemex.Duplicate.Helper;

namespace Ellemex.Duplicate.Controls
{
    public partial class PieChart : UserControl,INotifyPropertyChanged
    {
        #region Public Property

        /// <summary>
        /// Public field that stays null until Reflesh creates an empty collection; GetImageSource
        /// and the per-item percentage both read it.
        /// </summary>
        public ObservableCollection<PieChartItem> Items;

        public static readonly DependencyProperty PieChartImageProperty = DependencyProperty.Register(
             "PieChartImage", typeof(ImageSource), typeof(PieChart), new PropertyMetadata(null));

        public ImageSource PieChartImage
        {
            get { return (ImageSource)this.GetValue(PieChartImageProperty); }
            set { this.SetValue(PieChartImageProperty, value); }
        }

        #endregion

        #region Intialzation

        public PieChart()
        {
            InitializeComponent();
            // Binding to itself makes XAML paths resolve against this control, and the
            // PropertyChanged notifications below refresh those bindings.
            this.DataContext = this;            
            this.Loaded += PieChart_Loaded;
        }
       
        void PieChart_Loaded(object sender, RoutedEventArgs e)
        {

            Reflesh();
        }

        /// <summary>
        /// Creates Items only when it is missing, so a collection assigned earlier is kept; the
        /// image is rebuilt from the current Items on every call.
        /// </summary>
        public void Reflesh()
        {
            if (Items == null)
            {
                Items = new ObservableCollection<PieChartItem>();
            }
                      
            PieChartImage = GetImageSource();
        }

        void CreatePieChart()
        {
            CalculateSizePecent();
            Items = new ObservableCollection<PieChartItem>();
            for (int i = 0; i < 5; i++)
            {
                Items.Add(new PieChartItem { Value = 20});
            }
        }

        #endregion

        #region Bind Proeprties

        public double ImageSizePecent { get; set; }
        public double MusicSizePecent { get; set; }
        public double VideoSizePecent { get; set; }
        public double MovieSizePecent { get; set; }
        public double TVShowSizePecent { get; set; }
        public double OtherSizePecent { get; set; }

        public double MusicSizePencentEndPos { get; set; }
        public double VideoSizePecentEndPos { get; set; }
        public double MovieSizePecentEndPos { get; set; }
        public double TVShowSizePecentEndPos { get; set; }
     

        /// <summary>
        /// Returns the percent of the total Items value that value represents, and 0 when the total
        /// is zero or negative. A result of 100 or more is cut by 0.001, because an arc whose end
        /// point equals its start point is not drawn. With values 30 and 0, the first slice becomes
        /// 99.999 instead of 100, so the full disc still renders.
        /// </summary>
        private double CalculateSizePecent(double value)
        {
            double sum = Items.Sum(i => i.Value);
            double result = 0;

            if (sum > 0)
            {
                result = (value / sum) * 100;
            }
            double minPecent = 0.001;


            if (result >= 100)
            { 
               result -= minPecent;
            }

            return result;
            
        }

        private double imageSize;
        private double musicSize;
        private double videoSize;
        private double movieSize;
        private double tvShowSize;     

        /// <summary>
        /// Fills the category percentages from fixed sizes and then derives the running end
        /// positions that serve as slice boundaries. The fixed sizes add up to 173, so the image
        /// share is 50 / 173 * 100, about 28.9.
        /// </summary>
        private void CalculateSizePecent()
        {
            imageSize = 50;
            musicSize = 24;
            videoSize = 31;
            movieSize = 45;
            tvShowSize = 23;
            
            double sum = imageSize +  musicSize + videoSize + movieSize + tvShowSize;

            if (sum > 0)
            {
                ImageSizePecent = (imageSize / sum) * 100;
                MusicSizePecent = (musicSize / sum) * 100;
                VideoSizePecent = (videoSize / sum) * 100;
                MovieSizePecent = (movieSize / sum) * 100;
                TVShowSizePecent = (tvShowSize / sum) * 100;
                OtherSizePecent = (10 / sum) * 100;
            }
            else
            {
                // With no positive total, everything goes to Other; the clamp below then trims
                // Other to 99.999 and gives Image 0.001.
                VideoSizePecent = 0;
                MusicSizePecent = 0;                
                ImageSizePecent = 0;
                MovieSizePecent = 0;
                TVShowSizePecent = 0;
                OtherSizePecent = 100;
            }

            double minPecent = 0.001;

            // Only the first category found at 100 or more is trimmed by 0.001. That 0.001 goes to
            // Other, or to Image when Other is the full one, so no slice is a complete circle.
            if (ImageSizePecent >= 100)
            { 
                ImageSizePecent -= minPecent;
                OtherSizePecent =  minPecent; 
            }
            else if (MusicSizePecent >= 100)
            { 
                MusicSizePecent -= minPecent;
                OtherSizePecent = minPecent;
            }
            else if (VideoSizePecent >= 100)
            { 
                VideoSizePecent -= minPecent;
                OtherSizePecent = minPecent;
            }
            else if (MovieSizePecent >= 100)
            { 
                MovieSizePecent -= minPecent;
                OtherSizePecent = minPecent;
            }
            else if (TVShowSizePecent >= 100)
            { 
                TVShowSizePecent -= minPecent;
                OtherSizePecent = minPecent;
            }
            else if (OtherSizePecent >= 100)
            {
                OtherSizePecent -= minPecent;
                ImageSizePecent = minPecent;
            }
          
            // End positions are running sums that start from Image: with Image 30 and Music 20,
            // MusicSizePencentEndPos is 50 and the next slice starts there.
            MusicSizePencentEndPos = ImageSizePecent + MusicSizePecent;
            VideoSizePecentEndPos = MusicSizePencentEndPos + VideoSizePecent;
            MovieSizePecentEndPos = VideoSizePecentEndPos + MovieSizePecent;
            TVShowSizePecentEndPos = MovieSizePecentEndPos + TVShowSizePecent;

            ReportPropertiesChanged();
        }

        /// <summary>
        /// Raises one notification for each bound name, including the text names, and only when a
        /// handler is subscribed.
        /// </summary>
        private void ReportPropertiesChanged()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("ImageSizePecent"));
                PropertyChanged(this, new PropertyChangedEventArgs("MusicSizePecent"));
                PropertyChanged(this, new PropertyChangedEventArgs("VideoSizePecent"));
                PropertyChanged(this, new PropertyChangedEventArgs("MovieSizePecent"));
                PropertyChanged(this, new PropertyChangedEventArgs("TVShowSizePecent"));
                PropertyChanged(this, new PropertyChangedEventArgs("OtherSizePecent"));


                PropertyChanged(this, new PropertyChangedEventArgs("MusicSizePencentEndPos"));
                PropertyChanged(this, new PropertyChangedEventArgs("VideoSizePecentEndPos"));
                PropertyChanged(this, new PropertyChangedEventArgs("MovieSizePecentEndPos"));
                PropertyChanged(this, new PropertyChangedEventArgs("TVShowSizePecentEndPos"));

                PropertyChanged(this, new PropertyChangedEventArgs("TotalSizeText"));
                PropertyChanged(this, new PropertyChangedEventArgs("PhotoText"));
                PropertyChanged(this, new PropertyChangedEventArgs("MusicText"));
                PropertyChanged(this, new PropertyChangedEventArgs("VideoText"));
                PropertyChanged(this, new PropertyChangedEventArgs("MovieText"));
                PropertyChanged(this, new PropertyChangedEventArgs("TVShowText"));
                PropertyChanged(this, new PropertyChangedEventArgs("UserDataText"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Calculate 

        /// <summary>
        /// Builds one closed wedge per item: a line from the centre (80, 80) to the rim at the
        /// running total, a clockwise arc to the running total plus this item's share, and a line
        /// back. With values 1 and 3, the first wedge spans 0 to 90 degrees and the second spans 90
        /// to 360 as a large arc. Each wedge has a grey outline 0.5 wide and a fill parsed from the
        /// item's Color string.
        /// </summary>
        private ImageSource GetImageSource()
        {
            DrawingImage drawingImage = new DrawingImage();
            DrawingGroup drawingGroup = new DrawingGroup();
            double add = 0;

            for (int i = 0; i < Items.Count; i++)
            {
                GeometryDrawing geometryDrawing = new GeometryDrawing();
                geometryDrawing.Pen = new Pen(new SolidColorBrush(ColorHelper.ToColor("#8B8B8B")),0.5);
                geometryDrawing.Brush = new SolidColorBrush(ColorHelper.ToColor(Items[i].Color));

               
                PathGeometry pathGeometry = new PathGeometry();
                PathFigure pathFigure = new PathFigure();
                pathFigure.StartPoint = new Point(80, 80);
                double value = CalculateSizePecent(Items[i].Value);
                Point endPoint = ValueToPoint(add, 80);
                Point nextPoint = ValueToPoint(add + value, 80);
                pathFigure.Segments.Add(new LineSegment { Point = endPoint });
                pathFigure.Segments.Add(new ArcSegment { Point = nextPoint, Size = new Size(80, 80), IsLargeArc = ValueToLargeArc(value), SweepDirection = SweepDirection.Clockwise });
                pathFigure.Segments.Add(new LineSegment { Point = new Point(80, 80) });
                pathGeometry.Figures.Add(pathFigure);
                geometryDrawing.Geometry = pathGeometry;

                drawingGroup.Children.Add(geometryDrawing);
                // Advancing the running total after each wedge keeps the slices adjacent, in Items
                // order.
                add += value;

             
            }

           
            drawingImage.Drawing = drawingGroup;
            return drawingImage;
        }
          

        /// <summary>
        /// Maps a percentage to a rim point of a circle centred at (radius, radius), which keeps
        /// the drawing inside a square twice the radius wide; 25 percent becomes 90 degrees.
        /// </summary>
        private Point ValueToPoint(double value, double radius)
        {
            Point center = new Point(radius, radius);
            double angle = (value / 100) * 360;
            return GetPointByAngel(center, radius, angle);
           
        }

        /// <summary>
        /// Angle 0 is at the top and angles grow clockwise because screen Y points down. With
        /// centre (80, 80) and radius 80, 90 degrees gives (160, 80) and 180 degrees gives (80,
        /// 160).
        /// </summary>
        private Point GetPointByAngel(Point CenterPoint, double r, double angel)
        {
            return new Point()
            {
                X = Math.Sin(angel * Math.PI / 180) * r + CenterPoint.X,
                Y = CenterPoint.Y - Math.Cos(angel * Math.PI / 180) * r
            };
        } 

        /// <summary>
        /// A slice needs the large-arc flag only above 180 degrees, that is, above 50 percent;
        /// exactly 50 percent is a half circle, which either flag draws the same way.
        /// </summary>
        private bool ValueToLargeArc(double value)
        {
            double angle = (value / 100) * 360;
            bool isLargeArc = false;

            if (angle > 180)
            {
                isLargeArc = true;
            }
            return isLargeArc;
        }

        #endregion 
       
        #region CenterTextProperty
        public static readonly DependencyProperty CenterTextProperty = DependencyProperty.Register(
            "CenterText", typeof(string), typeof(PieChart), new PropertyMetadata(null));

        public string CenterText
        {
            get { return (string)this.GetValue(CenterTextProperty); }
            set { this.SetValue(CenterTextProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// Value is a relative weight rather than a percentage, since GetImageSource divides it by the
    /// sum of all values; Color is a string passed to ColorHelper.ToColor.
    /// </summary>
    public class PieChartItem
    {
        public double Value { get; set; }
        public string Color { get; set; }
        public double SizePecentEndPos { get; set; }
    }
       
}
