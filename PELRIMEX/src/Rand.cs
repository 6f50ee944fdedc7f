/*
 * Holds one shared Random that every method reads and may replace. A call with a seed therefore
 * changes the sequence that all later calls see, including those through Get.
 */
using System;
using System.Collections.Generic;

namespace PELRIMEX
{
    public sealed class Rand
    {
        #region Singleton

        private static Random Instance;
        public static Random Get
        {
            get
            {
                // Created on first use with a time-based seed.
                if (Instance == null) Instance = new Random();
                return Instance;
            }
        }
        #endregion Singleton

        /// <returns>A shuffled random list of numbers (not repeated) from 0 to count-1.</returns>
        public static List<int> ShuffledIndex(int count, int seed = -1)
        {
            // Seed -1 keeps the shared generator, creating one only if none exists. Seed 0
            // replaces it with a time-seeded one, and any other value replaces it with one seeded
            // by that value, so equal seeds give equal shuffles.
            if (seed != -1 || Instance == null)
            {
                if (seed != 0 && seed != -1)
                    Instance = new Random(seed);
                else
                    Instance = new Random();
            }
            List<int> indexes = new List<int>();
            int i = 0;
            while (i < count)
                indexes.Insert(Instance.Next(i + 1), i++);
            return indexes;
        }

        /// <param name="seed">If seed is -1 repeat the last sequence of this Random number generator.
        /// If seed is 0 a new static Random will be generated (with the time as argument).
        /// If seed is a value new static Random will be generated (with seed as argument).</param>
        /// <returns>A number in the range [min, max[.</returns>
        public static int Int32(int min, int max, int seed = -1)
        {
            if (seed != -1 || Instance == null)
            {
                if (seed != 0 && seed != -1)
                    Instance = new Random(seed);
                else
                    Instance = new Random();
            }
            // max is excluded, and min above max throws.
            return Instance.Next(min, max);
        }

        /// <param name="seed">If seed is -1 repeat the last sequence of this Random number generator.
        /// If seed is 0 a new static Random will be generated (with the time as argument).
        /// If seed is a value new static Random will be generated (with seed as argument).</param>
        /// <returns>A number in the range [min, max].</returns>
        public static double Double(double min, double max, int seed = -1)
        {
            if (seed != -1 || Instance == null)
            {
                if (seed != 0 && seed != -1)
                    Instance = new Random(seed);
                else
                    Instance = new Random();
            }
            // NextDouble lies in [0, 1), so min 2, max 4 and a draw of 0.25 give 2.5.
            return min + Instance.NextDouble() * (max - min);
        }
    }
}
