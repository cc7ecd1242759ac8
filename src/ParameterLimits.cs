/*
 * Holds a fixed minimum and maximum for one parameter; the editor clamps each computed value into
 * this range, and ToString prints both bounds.
 */
namespace SWEdit
{
    public class ParameterLimits
    {
        float min;
        float max;

        public ParameterLimits(float min, float max)
        {
            this.min = min;
            this.max = max;
        }

        public float Max
        {
            get { return max; }
        }

        public float Min
        {
            get { return min; }
        }

        public override string ToString()
        {
            return string.Format("Min: {0}, Max: {1}", min, max);
        }
    }
}
