using System;

namespace Weighted_Randomizer
{
    /// <summary>
    /// A thread-aware random number generator. Each instance is handling its own independent random number stream.
    /// If the constructor is called from one thread, the random number stream is still working independently in another thread.
    /// 
    /// Avoids the following disadvantages of the system class Random, for more see: http://msdn.microsoft.com/en-us/library/system.random%28v=VS.110%29.aspx 
    /// 1) If you instantiate multiple Random objects simultaneously, they will generate identical sequences of random numbers.
    /// 2) As of .NET Framework version 2.0, the parameterless Random constructor uses the system clock to generate its seed value, so 
    ///    the use of the parameterless constructor in a tight loop generates the same random numbers (see https://msdn.microsoft.com/en-us/library/h343ddh9.aspx).
    /// 3) A Random object is not thread safe.
    /// </summary>
    public class ThreadAwareRandom
    {
        /// <summary>
        /// Not locked, so each instance should be drawn from by one thread only, since Random is
        /// not thread-safe.
        /// </summary>
        private readonly Random _local;

        /// <summary>
        /// The constructor gets a seed from a (locked) global random number generator and then 
        /// instantiates a thread aware random number generator with this seed
        /// </summary>
        public ThreadAwareRandom()
        {
            // The lock keeps concurrent constructors from corrupting the shared Random, so each
            // instance still gets its own seed.
            lock (_global)
            {
                _local = new Random(_global.Next());
            }
        }

        /// <summary>
        /// A fixed seed repeats the same sequence on every run.
        /// </summary>
        public ThreadAwareRandom(int seed)
        {
            _local = new Random(seed);
        }

        public int Next()
        {
            return _local.Next();
        }

        public int Next(int maxValue)
        {
            return _local.Next(maxValue);
        }

        /// <summary>
        /// maxValue is exclusive, so Next(1, 4) returns 1, 2 or 3.
        /// </summary>
        public int Next(int minValue, int maxValue)
        {
            return _local.Next(minValue, maxValue);
        }

        public double NextDouble()
        {
            return _local.NextDouble();
        }

        public long NextLong()
        {
            return _local.NextLong();
        }

        public long NextLong(long max)
        {
            return _local.NextLong(max);
        }

        public long NextLong(long min, long max)
        {
            return _local.NextLong(min, max);
        }

        // global random number generator
        private static readonly Random _global = new Random();
    }
}
