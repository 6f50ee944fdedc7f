using System;

namespace PELRIMEX
{
    /// <summary>Numbers utility.</summary>
    public sealed class N
    {
        /// <summary>Get half.</summary>
        public static int Split(int n) => Convert.ToInt32(n * .5);

        /// <summary>Get half.</summary>
        public static int Split(double n) => Convert.ToInt32(n * .5);

        /// <summary>Get by.</summary>
        public static int Split(int n, int by) => n / by;

        /// <summary>Get by.</summary>
        public static int Split(double n, double by) => Convert.ToInt32(n / by);

        /// <summary>Get part from n.</summary>
        public static int X(int n, double by) => Convert.ToInt32(n * by);

        /// <summary>Get part from n.</summary>
        public static int X(double n, double by) => Convert.ToInt32(n * by);

        /// <summary>Get distance's half.</summary>
        /// <returns>Whole number (rounded probably).</returns>
        public static int SplitDif(int a, int b) => Convert.ToInt32(((a > b) ? a - b : b - a) * 0.5);

        /// <summary>Get sum's half.</summary>
        /// <returns>Whole number (rounded probably).</returns>
        public static int SplitSum(int a, int b) => Convert.ToInt32((a + b) * .5);

        /// <summary>n + n * 0.5</summary>
        public static int AddSplit(int n) => Convert.ToInt32(n + (n * .5));

        /// <summary>Get n by number to add n.</summary>
        public static int AddSplit(int n, int by) => n + (n / by);

        /// <summary>Get difference.</summary>
        public static int Dif(int a, int b) => (a > b) ? a - b : b - a;

        public static int Positive(int n)
        {
            if (n >= 0) return n;
            else return n * -1;
        }

        public static int Negative(int n)
        {
            if (n <= 0) return n;
            else return n * -1;
        }

        /// <summary>Get value if it is between min and max or min.</summary>
        public static int Get(int value, int min, int max)
        {
            if (value >= min && value <= max)
            {
                return value;
            }

            return min;
        }

        /// <summary>Get value if it is between min and max or defaultValue.</summary>
        public static int Get(int value, int min, int max, int defaultValue)
        {
            if (value >= min && value <= max)
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>Get value if it is between min and max or min.</summary>
        public static double Get(double value, double min, double max)
        {
            if (value >= min && value <= max)
            {
                return value;
            }

            return min;
        }

        /// <summary>Get value if it is between min and max or defaultValue.</summary>
        public static double Get(double value, double min, double max, double defaultValue)
        {
            if (value >= min && value <= max)
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>Get value if it is between min and max or min.</summary>
        public static decimal Get(decimal value, decimal min, decimal max)
        {
            if (value >= min && value <= max)
            {
                return value;
            }

            return min;
        }

        /// <summary>Get value if it is between min and max or defaultValue.</summary>
        public static decimal Get(decimal value, decimal min, decimal max, decimal defaultValue)
        {
            if (value >= min && value <= max)
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>Add uint.MaxValue to n for each whole uint.MaxValue that fits in to.</summary>
        public static ulong Scale(uint n, ulong to)
        {
            ulong scaled = n;

            while (to > uint.MaxValue)
            {
                to -= uint.MaxValue;
                scaled += uint.MaxValue;
            }

            return scaled;
        }

        /// <summary>Parse string to int32.</summary>
        public static int Parse(string text) => int.Parse(text);

        /// <summary>Parse string to int32.</summary>
        public static bool Parse(string text, out int n)
        {
            n = -1;

            // Trim first so that a space before '-' does not hide the sign.
            if (text.StartsWith(Str.SP) || text.EndsWith(Str.SP)) text = text.Trim();
            var isNegative = text.StartsWith("-");
            // Record whether a zero was present before the leading zeros are stripped, so that "0"
            // or "000" can be rebuilt as "0" instead of becoming empty.
            var hasZero = text.IndexOf('0') >= 0;
            // Leading '-', '0' and ' ' characters are all stripped together. "007" becomes "7" and
            // "--5" parses as -5. Any '.' left in the text, as in "1.5" or "-0.5", fails the digit
            // check below.
            text = text.TrimStart(new[] { '-', '0', ' ' });
            if (text.Length == 0 && hasZero) text = "0";

            for (int i = 0, l = text.Length; i < l; i++)
            {
                // char.IsNumber also accepts Unicode digits and numerals outside 0-9. int.TryParse
                // rejects those, so such text still returns false.
                if (!char.IsNumber(text[i]))
                {
                    return false;
                }
            }

            bool result = int.TryParse(text, out n);
            // The digits were parsed without their sign, so the sign recorded earlier is applied
            // here.
            if (result && isNegative) n = Negative(n);
            return result;
        }

        /// <summary>Parse string to int32.</summary>
        public static bool ParsePositive(string text, out int n, bool expectPositive = true)
        {
            // On failure n is 0. When expectPositive is false, a leading '-' is stripped and never
            // applied, so "-5" parses as 5.
            n = 0;

            if (text.StartsWith(Str.SP) || text.EndsWith(Str.SP)) text = text.Trim();
            bool isNegative = text.StartsWith("-");
            if (expectPositive && isNegative) return false;
            var hasZero = text.IndexOf('0') >= 0;
            text = text.TrimStart(new[] { '-', '0', ' ' });
            // An all-zero input such as "00" or "-0" is turned back into "0" here.
            if (text.Length == 0 && hasZero) text = "0";

            for (int i = 0, l = text.Length; i < l; i++)
            {
                if (!char.IsNumber(text[i]))
                {
                    return false;
                }
            }

            return int.TryParse(text, out n);
        }

        /// <summary>See if values contains numbers.</summary>
        public static bool Find(int value, int[] arr)
        {
            for (int i = 0, l = arr.Length; i < l; i++)
            {
                if (arr[i] == value) return true;
            }

            return false;
        }

        /// <summary>See if values contains numbers.</summary>
        public static bool Find(int value, int[] arr, out int index)
        {
            for (int i = 0, l = arr.Length; i < l; i++)
            {
                if (arr[i] == value)
                {
                    index = i;
                    return true;
                }
            }

            index = -1;
            return false;
        }

        public enum Type
        {
            None,
            SByte,
            Byte,
            Int16,
            UInt16,
            Int32,
            UInt32,
            Int64,
            UInt64
        }
    }
}
