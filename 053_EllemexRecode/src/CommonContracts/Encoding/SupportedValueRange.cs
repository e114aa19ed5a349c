namespace Ellemex.Recode.CommonContracts.Encoding
{
    /// <summary>
    /// The values a range-restricted property takes: Min to Max in steps of Step.
    /// </summary>
    public class SupportedValueRange<T>
    {
        public SupportedValueRange(T min, T max, T step)
        {
            Min = min;
            Max = max;
            Step = step;
        }

        public T Min { get; private set; }

        public T Max { get; private set; }

        public T Step { get; private set; }
    }
}
