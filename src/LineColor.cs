/*
 * Hands out line colors from a fixed rotation of nine, keeping the position in a static counter
 * shared by every caller; Reset restarts the rotation.
 */
using System.Drawing;

namespace QuateRio.Mobile.Core
{
    public static class LineColor
	{                
        public static void Reset()
        {            
            count = 10;
        }

		public static Color GetColor()
		{
            // Decrementing before the switch means the first call after startup or Reset returns
            // MediumVioletRed (count 9), and later calls count down to DarkOrchid at 1, which sets
            // count back to 10 so the tenth call starts over.
            count--;
            
            switch(count)
            {
                case 1:
                {
                    count = 10;
                    return ( Color.DarkOrchid );
                }
                case 2:
                    return(Color.DodgerBlue);
                case 3:
                    return (Color.LawnGreen);
                case 4:
                    return (Color.SlateGray);
                case 5:
                    return ( Color.Turquoise );
                case 6:
                    return ( Color.Gold );
                case 7:
                    return ( Color.Firebrick );
                case 8:
                    return ( Color.ForestGreen );
                case 9:
                    return (Color.MediumVioletRed);
                default:
                    return ( Color.DarkGray );                        
            }
        }

        private static int count = 10;
	}
}
