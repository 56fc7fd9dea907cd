// Stand-in for the Blend drawing library's Arc shape, with only what MainWindow.xaml uses.
// It is not the real library; see README.md.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]

namespace Microsoft.Expression.Shapes
{
    public enum UnitType
    {
        Pixel
    }

    /// <summary>
    /// A band of a circle from StartAngle to EndAngle, in degrees clockwise from 12 o'clock,
    /// between the outer radius (half the smaller side) and that radius less ArcThickness.
    /// </summary>
    public class Arc : Shape
    {
        public static readonly DependencyProperty StartAngleProperty = Register("StartAngle", 0.0);
        public static readonly DependencyProperty EndAngleProperty = Register("EndAngle", 90.0);
        public static readonly DependencyProperty ArcThicknessProperty = Register("ArcThickness", 0.0);
        public static readonly DependencyProperty ArcThicknessUnitProperty = Register("ArcThicknessUnit", UnitType.Pixel);

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double ArcThickness
        {
            get { return (double)GetValue(ArcThicknessProperty); }
            set { SetValue(ArcThicknessProperty, value); }
        }

        public UnitType ArcThicknessUnit
        {
            get { return (UnitType)GetValue(ArcThicknessUnitProperty); }
            set { SetValue(ArcThicknessUnitProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                double outer = Math.Min(RenderSize.Width, RenderSize.Height) / 2;
                double inner = Math.Max(outer - ArcThickness, 0);
                Point center = new Point(RenderSize.Width / 2, RenderSize.Height / 2);
                bool isLargeArc = Math.Abs(EndAngle - StartAngle) > 180;
                SweepDirection sweep = EndAngle >= StartAngle ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
                SweepDirection back = sweep == SweepDirection.Clockwise ? SweepDirection.Counterclockwise : SweepDirection.Clockwise;

                PathFigure figure = new PathFigure { StartPoint = PointAt(center, outer, StartAngle), IsClosed = true };
                figure.Segments.Add(new ArcSegment(PointAt(center, outer, EndAngle), new Size(outer, outer), 0, isLargeArc, sweep, true));
                figure.Segments.Add(new LineSegment(PointAt(center, inner, EndAngle), true));
                figure.Segments.Add(new ArcSegment(PointAt(center, inner, StartAngle), new Size(inner, inner), 0, isLargeArc, back, true));

                PathGeometry geometry = new PathGeometry();
                geometry.Figures.Add(figure);
                return geometry;
            }
        }

        /// <summary>
        /// The geometry is built anew from the current angles and size on every render, so that
        /// an animated EndAngle is drawn as it is now.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawGeometry(Fill, null, DefiningGeometry);
        }

        private static Point PointAt(Point center, double radius, double angle)
        {
            double radians = angle * Math.PI / 180;
            return new Point(center.X + radius * Math.Sin(radians), center.Y - radius * Math.Cos(radians));
        }

        private static DependencyProperty Register(string name, object defaultValue)
        {
            return DependencyProperty.Register(name, defaultValue.GetType(), typeof(Arc),
                new FrameworkPropertyMetadata(defaultValue, FrameworkPropertyMetadataOptions.AffectsRender));
        }
    }
}
