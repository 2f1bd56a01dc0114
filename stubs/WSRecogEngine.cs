// Stand-in for the card recognition engine. The real engine reads a card's front and back scans
// and fills the card's fields with what it recognizes; it is a separate product that cannot be had
// on this machine. This stand-in recognizes nothing and leaves the card as it is.
using WSBKernel;

namespace WSBRecog
{
    public static class WSRecogEngine
    {
        /// <summary>
        /// Recognizes the card's scans in the given charset into the card; returns how many fields
        /// it filled. The stand-in fills none.
        /// </summary>
        public static int RecognizeCard(WSCard rCard, WRECOG_CharSet charset)
        {
            return 0;
        }
    }
}
