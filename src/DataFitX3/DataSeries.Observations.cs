/*
 * Appends values to a series and exposes its summary statistics, which are computed lazily as one
 * group. AddObservation stores each value in the 1-based data buffer and clears the freshness
 * flag. Every statistic property goes through Statistic, which recomputes all cached fields at
 * once on the first read after a change, and raises an error if that fails.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DataFitX3
{
    public partial class DataSeries
    {
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public void AddObservation(object Value)
        {
            // A read-only series raises an error and leaves both the data and the count untouched.
            if (mblnIsReadOnly)
            {
                Information.Err().Raise(-2147220960, "DataFitX", "The referenced object is read only", modCommon.DFX_ERR_HELP_FILE, 10032);
            }
            else
            {
                double dblValue = Conversions.ToDouble(Value);
                // Slot 0 is unused, so the buffer must reach index count+1, and it doubles when
                // full. Starting from length 1, the first add resizes to 2, the second to 4 and
                // the fourth to 8; the third fits without resizing.
                if (mlngNumObservations + 1 > Information.UBound(mdblData))
                {
                    Array.Resize(ref mdblData, 2 * (mlngNumObservations + 1));
                }

                mlngNumObservations = mlngNumObservations + 1;
                mdblData[mlngNumObservations] = dblValue;
                mblnStatsCurrent = false;
            }
        }

        /// <summary>
        /// Each property passes its own cache field by reference, so Statistic can refresh every
        /// field before this one is read.
        /// </summary>
        public double Maximum => Statistic(ref mdblMaximum);
        public double Minimum => Statistic(ref mdblMinimum);
        public double Mean => Statistic(ref mdblMean);
        public double Sum => Statistic(ref mdblSum);
        public double MeanAbsoluteDeviation => Statistic(ref mdblMeanAbsoluteDeviation);
        public double MeanSquareDeviation => Statistic(ref mdblMeanSquareDeviation);
        public double Median => Statistic(ref mdblMedian);
        public double Range => Statistic(ref mdblRange);
        public double RootMeanSquare => Statistic(ref mdblRootMeanSquare);
        public double StandardDeviation => Statistic(ref mdblStandardDeviation);
        public double SumOfSquaredDeviation => Statistic(ref mdblSumOfSquaredDeviation);
        public double Variance => Statistic(ref mdblVariance);
        public double Kurtosis => Statistic(ref mdblKurtosis);
        public double Skewness => Statistic(ref mdblSkewness);

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private double Statistic(ref double Field)
        {
            // The statistics are computed together, when a value is first read after the data changed
            if (!mblnStatsCurrent && !CalculateStatistics())
            {
                Information.Err().Raise(-2147220985, "DataFitX", "Cannot calculate statistic, series has too few observations", modCommon.DFX_ERR_HELP_FILE, 10007);
            }

            return Field;
        }
    }
}
