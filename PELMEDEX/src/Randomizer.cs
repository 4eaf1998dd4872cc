namespace PELMEDEX
{
    using System;
    using System.Text;

    /// <summary>
    /// Class that generates random numbers or strings.
    /// </summary>
    public static class Randomizer
    {
        #region Static Fields
        /// <summary>
        /// Ticks are reduced modulo int.MaxValue - 1 so that the cast to int never overflows when
        /// building the seed.
        /// </summary>
        static private Random m_Random = new Random((int)(DateTime.Now.Ticks % (int.MaxValue - 1)));
        #endregion

        #region Static Methods
        #region ---- Public ----

        /// <summary>
        /// Generates a random int.
        /// </summary>
        /// <returns>Returns an int.</returns>
        public static int GenerateRandomNumber()
        {
            return GenerateRandomNumber(0, int.MaxValue);
        }

        /// <summary>
        /// Generates a random int.
        /// </summary>
        /// <param name="max">The maximum size of the number to be returned (exclusive).</param>
        /// <returns>Returns an int between zero and <paramref name="max"/>.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="max"/> is negative.</exception>
        public static int GenerateRandomNumber(int max)
        {
            return GenerateRandomNumber(0, max);
        }

        /// <summary>
        /// Generates a random int.
        /// </summary>
        /// <param name="min">The minimum size of the number to be returned (inclusive).</param>
        /// <param name="max">The maximum size of the number to be returned (exclusive).</param>
        /// <returns>Returns an int between <paramref name="min"/> and <paramref name="max"/>.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="min"/> is greater than
        /// <paramref name="max"/>.</exception>
        public static int GenerateRandomNumber(int min, int max)
        {
            // System.Random is not thread-safe, and concurrent calls can corrupt its state, so
            // every use is serialized on the instance.
            lock (m_Random)
            {
                return m_Random.Next(min, max);
            }
        }

        /// <summary>
        /// Generates a random string.
        /// </summary>
        /// <param name="size">Length of the string to be generated.</param>
        /// <returns>A random string.</returns>
        public static string GenerateRandomString(int size)
        {
            return GenerateRandomString(size, false, false);
        }

        /// <summary>
        /// Generates a random string.
        /// </summary>
        /// <param name="size">Length of the string to be generated.</param>
        /// <param name="lettersOnly">Flag indicating whether or not only letters
        /// are to be used in the random string, creates a string only including uppercase and
        /// lowercase characters.</param>
        /// <returns>A random string.</returns>
        public static string GenerateRandomString(int size, bool lettersOnly)
        {
            return GenerateRandomString(size, lettersOnly, false);
        }

        /// <summary>
        /// Generates a random string.
        /// </summary>
        /// <param name="size">Length of the string to be generated.</param>
        /// <param name="lettersOnly">Flag indicating whether or not only letters
        /// are to be used in the random string, creates a string only including uppercase and
        /// lowercase characters.</param>
        /// <param name="randomLength">Flag indicating whether or not the length
        /// of the returned string should be random.  If this parameter is given as true, the
        /// length of the returned string is random.  If false, the length of the
        /// returned string will always be the same.</param>
        /// <returns>A random string.</returns>
        public static string GenerateRandomString(
            int size,
            bool lettersOnly,
            bool randomLength)
        {
            return GenerateRandomString(size, lettersOnly, randomLength, true);
        }

        /// <summary>
        /// Generates a random string.
        /// </summary>
        /// <param name="size">Length of the string to be generated.</param>
        /// <param name="lettersOnly">Flag indicating whether or not only letters
        /// are to be used in the random string, creates a string only including uppercase and
        /// lowercase characters.</param>
        /// <param name="randomLength">Flag indicating whether or not the length
        /// of the returned string should be random.  If this parameter is given as true, the
        /// length of the returned string is random.  If false, the length of the
        /// returned string will always be the same.</param>
        /// <param name="allowSpaces">Flag indicating whether or not the string will be allowed
        /// to contain spaces.</param>
        /// <returns>A random string.</returns>
        public static string GenerateRandomString(
            int size,
            bool lettersOnly,
            bool randomLength,
            bool allowSpaces)
        {
            lock (m_Random)
            {
                StringBuilder builder = new StringBuilder();
                int character = (int)' ';

                if (randomLength)
                {
                    // Next's upper bound is exclusive, so the random length is 1 to size - 1; a
                    // size of 1 gives length 0 and a size below 1 throws.
                    size = m_Random.Next(1, size);
                }

                bool shouldConvertToChar = true;
                for (int i = 0; i < size; i++)
                {
                    shouldConvertToChar = true;
                    if (!lettersOnly)
                    {
                        // The exclusive upper bound means '}' and '~' are never drawn; the range
                        // is ',' through '|'.
                        character = m_Random.Next((int)',', (int)'}');
                    }
                    else
                    {
                        // Draws 'A' through 'y' ('z' is excluded); the punctuation between 'Z' and
                        // 'a' is rejected below.
                        character = m_Random.Next((int)'A', (int)'z');
                    }

                    // This rejects the characters between 'Z' and 'a' and between ':' and '@'. The
                    // ':' and '@' themselves pass, so strings without letters only can still
                    // contain them.
                    if (character < (int)',' || character > (int)'~' || (character > (int)'Z' && character < (int)'a') || (character > (int)':' && character < (int)'@'))
                    {
                        if (allowSpaces)
                        {
                            character = (int)' ';
                        }
                        else
                        {
                            // Retries the same position, so the result is always exactly size
                            // characters long. This works because letters and digits are accepted
                            // often enough for the loop to finish.
                            i--;
                            shouldConvertToChar = false;
                        }
                    }

                    if (shouldConvertToChar)
                    {
                        builder.Append(Convert.ToChar(character));
                    }
                }

                return builder.ToString();
            }
        }

        /// <summary>
        /// Generates a random DateTime without arguments.
        /// </summary>
        /// <returns>A Date Time</returns>
        public static DateTime GenerateRandomDateTime()
        {
            return GenerateRandomDateTime(DateTime.MinValue, DateTime.MaxValue);
        }

        /// <summary>
        /// Generates a random DateTime
        /// </summary>
        /// <param name="min">Minimum date time</param>
        /// <returns>A random date time between <paramref name="min"/> and now.</returns>
        public static DateTime GenerateRandomDateTime(DateTime min)
        {
            DateTime now = DateTime.Now;
            lock (m_Random)
            {
                return min.AddTicks((long)(m_Random.NextDouble() * (now - min).Ticks));
            }
        }

        /// <summary>
        /// Generates a random DateTime between two DateTimes
        /// </summary>
        /// <param name="min">Minimum date time</param>
        /// <param name="max">Maximum date time</param>
        /// <returns>A random date time whose year lies between the years of
        /// <paramref name="min"/> and <paramref name="max"/>.</returns>
        public static DateTime GenerateRandomDateTime(DateTime min, DateTime max)
        {
            // This method takes the lock, like the other methods that share m_Random.
            // Every Next upper bound is exclusive, so max.Year, the last day of each
            // month and hour 23 are never produced.
            lock (m_Random)
            {
                int year = m_Random.Next(min.Year, max.Year);
                int month = m_Random.Next(1, 13);
                // Uses the drawn year and month, so the day is always valid for that month (for
                // example, February 2020 gives days 1 to 28).
                int day = m_Random.Next(1, DateTime.DaysInMonth(year, month));
                int hour = m_Random.Next(0, 23);
                int minute = m_Random.Next(0, 60);
                int second = m_Random.Next(0, 60);
                // Milliseconds are limited to 0 to 59.
                int ms = m_Random.Next(0, 60);
                return new DateTime(year, month, day, hour, minute, second, ms);
            }
        }

        /// <summary>
        /// Generates a random boolean True or False
        /// </summary>
        /// <returns>A random boolean.</returns>
        public static bool GenerateRandomBoolean()
        {
            lock (m_Random)
            {
                // Next(0, 2) yields 0 or 1, which maps to false or true.
                return Convert.ToBoolean(
                    m_Random.Next(0, 2));
            }
        }
        #endregion
        #endregion
    }
}
