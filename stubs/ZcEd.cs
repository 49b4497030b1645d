// Stand-in for ZWCAD's command line (ZcEd) and drawing (ZcDb): points typed as "x,y" on standard input,
// and a model space that keeps the ordinate dimensions added to it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ZcEd
{
    public readonly record struct Point2d(double X, double Y);

    public static class Editor
    {
        // Asks for a point until one is typed; null when the user cancels with an empty line or the end of input.
        public static Point2d? GetPoint(string prompt)
        {
            while (true)
            {
                Console.Write(prompt + " ");
                string line = Console.ReadLine();
                if (string.IsNullOrWhiteSpace(line))
                    return null;

                string[] parts = line.Split(',');
                if (parts.Length == 2
                    && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x)
                    && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
                    return new Point2d(x, y);
                Console.WriteLine("Invalid point: type x,y.");
            }
        }
    }
}

namespace ZcDb
{
    // An ordinate dimension measured from the origin: the feature point's X on an X-datum, else its Y.
    public record OrdinateDimension(bool UsingXAxis, ZcEd.Point2d FeaturePoint, ZcEd.Point2d LeaderEndPoint)
    {
        public double Measurement => UsingXAxis ? FeaturePoint.X : FeaturePoint.Y;
    }

    public static class Drawing
    {
        public static readonly List<OrdinateDimension> ModelSpace = new List<OrdinateDimension>();
    }
}
