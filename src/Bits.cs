/*
 * Static helpers that set, clear or toggle bits in an int, either with a ready mask or with a
 * zero-based position turned into a mask.
 */
namespace storybox
{
    class Bits
    {
        public static int TurnBitOn(int value, int bitToTurnOn)
        {
            return value | bitToTurnOn;
        }

        public static int TurnBitOff(int value, int bitToTurnOff)
        {
            return value & ~bitToTurnOff;
        }

        public static int FlipBit(int value, int bitToFlip)
        {
            return value ^ bitToFlip;
        }

        /// <summary>
        /// The mask is 1 &lt;&lt; bitPosition, so position 3 gives 8 and TurnBitPositionOn(1, 3)
        /// returns 9.
        /// </summary>
        public static int TurnBitPositionOn(int value, int bitPosition)
        {
            return value | (1 << bitPosition);
        }

        public static int TurnBitPositionOff(int value, int bitPosition)
        {
            return value & ~(1 << bitPosition);
        }

        public static int FlipBitPosition(int value, int bitPosition)
        {
            return value ^ (1 << bitPosition);
        }

        /// <summary>
        /// The second argument is used as a mask: true only when all of its bits are set in value,
        /// so value 6 with 4 gives true and with 5 gives false.
        /// </summary>
        public static bool IsSet(int value, int bitPosition)
        {
            return (value & bitPosition) == bitPosition;
        }
    }
}
