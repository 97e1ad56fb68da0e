/*
 * Averages a float array by summing, then dividing by its length; an empty array yields NaN.
 */
namespace SensorCable_GuiComponents
{
    public sealed class MathHelper
    {
        public static float GetMeanValue(float[] aSamples)
        {
            float lAccumulator = 0;

            foreach (float lSample in aSamples)
            {
                lAccumulator += lSample;
            }

            return (lAccumulator / aSamples.Length);
        }
    }
}
