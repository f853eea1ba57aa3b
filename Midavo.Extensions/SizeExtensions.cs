using System.Linq;

namespace Midavo.Extensions
{
    public static class SizeExtensions
    {
        /// <summary>
        /// Converte Twips em Pixels
        /// </summary>
        /// <param name="value">value from printing</param>
        /// <param name="Dpi">Dots por inch</param>
        /// <returns>Pixel Value converted</returns>
        public static int TwipsToPixels(this int value, int Dpi)
        {
            // There are 1440 twips in an inch, so 2880 twips at 96 DPI give 192 pixels; the
            // integer division drops any fraction.
            return value * Dpi / 1440;
        }
    }
}
