/*
 * Hands out point colours in a fixed rotation of nine, kept in one static counter shared by every
 * caller, so successive calls get different colours until Reset restarts the cycle.
 */
using System.Drawing;

namespace QuateRio.Mobile.Core
{
		public static class PointColor
    {
        private static int count = 0;

        public static void Reset()
        {
            count = 0;
        }

				public static Color GetColor()
        {
            // The counter is raised before the switch, so the first call after Reset returns case
            // 1.
            count++;
            switch (count)
            {
                case 1:
                    return Color.DarkOrchid;
                case 2:
                    return Color.DodgerBlue;
                case 3:
                    return Color.LawnGreen;
                case 4:
                    return Color.SlateGray;
                case 5:
                    return Color.Turquoise;
                case 6:
                    return Color.Gold;
                case 7:
                    return Color.Firebrick;
                case 8:
                    return Color.ForestGreen;
                case 9:
                    // Zeroing here makes the tenth call return DarkOrchid again.
                    count = 0;
                    return Color.MediumVioletRed;
                default:
                    return Color.DarkGray;
            }
        }
    }
}
