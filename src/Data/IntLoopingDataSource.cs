/*
 * A looping-selector data source that steps through the integers from MinValue to MaxValue by
 * Increment and wraps at both ends. By default it runs 0 to 9 in steps of 1 and starts on 0.
 */
using Microsoft.Phone.Controls.Primitives;
using System;

namespace PRIVATO.Connoisseur.Data
{
    public class IntLoopingDataSource : LoopingDataSourceBase
    {
        private int minValue;
        private int maxValue;
        private int increment;

        public IntLoopingDataSource()
        {
            // MaxValue must be set before MinValue. Both start at 0, and setting MinValue to 0
            // first would fail its check of 0 >= 0.
            MaxValue = 9;
            MinValue = 0;
            Increment = 1;
            // Goes through the base class setter, which raises SelectionChanged from null to 0. No
            // handler can be attached yet.
            SelectedItem = 0;
        }

        public int MinValue
        {
            get
            {
                return minValue;
            }
            set
            {
                // The check is against the current MaxValue. To lower both bounds, set MinValue
                // first, and to raise both, set MaxValue first.
                if (value >= MaxValue)
                {
                    throw new ArgumentOutOfRangeException("MinValue", "MinValue cannot be equal or greater than MaxValue");
                }

                minValue = value;
            }
        }

        public int MaxValue
        {
            get
            {
                return maxValue;
            }
            set
            {
                if (value <= MinValue)
                {
                    throw new ArgumentOutOfRangeException("MaxValue", "MaxValue cannot be equal or lower than MinValue");
                }

                maxValue = value;
            }
        }

        public int Increment
        {
            get
            {
                return increment;
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("Increment", "Increment cannot be less than or equal to zero");
                }

                increment = value;
            }
        }

        /// <summary>
        /// relativeTo must be a boxed int, or the cast throws. Wrapping jumps straight to MinValue
        /// and does not carry the overshoot: with 0..9 and Increment 2, 8 gives 10, which becomes 0
        /// and not 1.
        /// </summary>
        public override object GetNext(object relativeTo)
        {
            int nextValue = (int)relativeTo + Increment;
            if (nextValue > MaxValue)
            {
                nextValue = MinValue;
            }

            return nextValue;
        }

        public override object GetPrevious(object relativeTo)
        {
            // With 0..9 and Increment 1, 0 gives -1, which wraps to 9.
            int previousValue = (int)relativeTo - Increment;
            if (previousValue < MinValue)
            {
                previousValue = MaxValue;
            }

            return previousValue;
        }
    }
}
