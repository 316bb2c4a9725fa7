/*
 * Hands out fill brushes from a fixed cycle of five colors, using a static counter shared by all
 * callers; Reset restarts the cycle.
 */
using System.Drawing;

namespace QuateRio.Mobile.Core
{
    public static class PolygonColor
    {
        static int count = 0;

        public static void Reset()
        {
            count = 0;
        }

        public static SolidBrush GetColor()
        {
            count++;

            switch (count)
            {
                case 1:
                    return new SolidBrush(Color.FromArgb(2013301643));
                case 2:
                    return new SolidBrush(Color.FromArgb(2027862151));
                case 3:
                    return new SolidBrush(Color.FromArgb(2030024385));
                case 4:
                    return new SolidBrush(Color.FromArgb(2024659174));
                // The fifth call pushes count past 4, so it returns the last color and zeroes
                // count; the sixth call then returns the first color again.
                default:
                    count = 0;
                    return new SolidBrush(Color.FromArgb(2013266175));
            }
        }
    }
}
