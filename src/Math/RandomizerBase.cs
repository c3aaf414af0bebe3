namespace Bellanor.Core.Math
{
    /// <summary>
    /// Subclasses supply only Next. Every other method is built on top of it.
    /// </summary>
    public abstract class RandomizerBase : IRandomizer
    {
        public abstract int Next();

        public virtual long NextLong()
        {
            byte[] bytes = new byte[8];

            // Two 32-bit draws fill the low and high halves, so one NextLong calls Next twice.
            System.BitConverter.GetBytes(Next()).CopyTo(bytes, 0);
            System.BitConverter.GetBytes(Next()).CopyTo(bytes, 4);

            return System.BitConverter.ToInt64(bytes, 0);
        }

        public virtual double NextDouble()
        {
            // The value is read as unsigned and divided by uint.MaxValue, which gives a result
            // from 0 to 1 inclusive.
            return (uint)Next() / (double)uint.MaxValue;
        }

        public virtual double Range(double min, double max)
        {
            return min + (max - min) * NextDouble();
        }

        public virtual float Range(float min, float max)
        {
            return (float)Range((double)min, (double)max);
        }

        public virtual int Range(int min, int max)
        {
            // Works on the unsigned value modulo the span, so the result lies from min up to but
            // not including max; equal bounds give min.
            return max == min ? min : min + (int)((uint)Next() % (uint)(max - min));
        }
    }
}
