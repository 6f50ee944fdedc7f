using System.Drawing;

namespace PELRIMEX
{
    /// <summary>Static class for methods to get info from a Rectangle.</summary>
    public static class Rect
    {
        /// <summary>Retrieves a new Point of the Rectangle's center point.</summary>
        public static Point GetCenterPoint(Rectangle rect)
        {
            // The half sizes are truncated toward zero. For example, a width of 5 gives an offset
            // of 2, so odd sizes lean to the top-left.
            int xi = rect.X + (int)(rect.Width * 0.5),
                yi = rect.Y + (int)(rect.Height * 0.5);

            return new Point(xi, yi);
        }
        /// <summary>Extracts the location of the Rectangle's center point.</summary>
        /// <param name="rect">The Rectangle to get the location.</param>
        /// <param name="center">The center point of the Rectangle.</param>
        public static void GetCenterPoint(Rectangle rect, out Point center)
        {
            int xi = rect.X + (int)(rect.Width * 0.5),
                yi = rect.Y + (int)(rect.Height * 0.5);

            center = new Point(xi, yi);
        }
        /// <summary>Moves the specified rectangle so that it is centered at point P.</summary>
        /// <param name="rect">The specified rectangle you would like to be located at the center of point P.</param>
        /// <param name="p">The point you would like the rectangle to be centered at.</param>
        public static void CenterToPoint(ref Rectangle rect, Point p)
        {
            // This uses the same truncation as GetCenterPoint. For a width of 5 centred on x = 10,
            // X becomes 8, so GetCenterPoint returns exactly p again.
            int xi = p.X - (int)(rect.Width * 0.5),
                yi = p.Y - (int)(rect.Height * 0.5);

            rect.Location = new Point(xi, yi);
        }
        /// <summary>Moves the specified rectangle so that it is centered at point P. The rectangle's size is retained.</summary>
        /// <param name="rect">The specified rectangle you would like to be located at the center of point P.</param>
        /// <param name="p">The point you would like the rectangle to be centered at.</param>
        public static Rectangle CenterToPoint(Rectangle rect, Point p)
        {
            // The rectangle is passed by value, so the caller's rectangle is unchanged. Use the
            // ref overload to move it in place.
            int xi = p.X - (int)(rect.Width * 0.5),
                yi = p.Y - (int)(rect.Height * 0.5);

            return new Rectangle(new Point(xi, yi), rect.Size);
        }
    }
}
