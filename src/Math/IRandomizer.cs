namespace Bellanor.Core.Math
{
    /// <summary>
    /// A source of random numbers. Range results lie between min and max.
    /// </summary>
    public interface IRandomizer
    {
        int Next();
        long NextLong();
        double NextDouble();

        double Range(double min, double max);
        float Range(float min, float max);
        int Range(int min, int max);
    }
}
