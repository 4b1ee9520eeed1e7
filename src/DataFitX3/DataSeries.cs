/*
 * Holds one named series of doubles in a 1-based buffer, with slot 0 unused and the live values at
 * indexes 1 to mlngNumObservations, together with display settings and cached summary statistics.
 * Internal methods let the owning code pre-size the buffer, exchange data with 1-D and 2-D arrays,
 * reorder values and set the name and read-only flag. Public members read observations by a
 * 0-based index. CalculateStatistics fills every cached statistic at once and sets
 * mblnStatsCurrent, and the data loaders clear that flag so the next read recomputes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DataFitX3
{
    [ProgId("DataSeries_NET.DataSeries")]
    public partial class DataSeries
    {
        private string mstrName;
        /// <summary>
        /// Count of stored values; they sit at mdblData[1..count], so the buffer must hold at least
        /// count+1 slots.
        /// </summary>
        private int mlngNumObservations;
        private double[] mdblData;
        private string mstrRegressionKey;
        private string mstrNumberDisplayFormat;
        private bool mblnIsReadOnly;
        private string mstrTag;
        /// <summary>
        /// False whenever values may have changed since the cached statistics were computed; it is
        /// checked by Statistic.
        /// </summary>
        private bool mblnStatsCurrent;

        /// <summary>
        /// Cached results of CalculateStatistics, meaningful only while mblnStatsCurrent is true.
        /// </summary>
        private double mdblMaximum;
        private double mdblMinimum;
        private double mdblMean;
        private double mdblSum;
        private double mdblMeanAbsoluteDeviation;
        private double mdblMeanSquareDeviation;
        private double mdblMedian;
        private double mdblRange;
        private double mdblRootMeanSquare;
        private double mdblStandardDeviation;
        private double mdblSumOfSquaredDeviation;
        private double mdblVariance;
        private double mdblKurtosis;
        private double mdblSkewness;

        public string Tag
        {
            get
            {
                return mstrTag;
            }

            set
            {
                mstrTag = value;
            }
        }

        public string Name
        {
            get
            {
                return mstrName;
            }
        }

        /// <summary>
        /// The name and the read-only state are set only from inside the assembly; their public
        /// properties only read them.
        /// </summary>
        internal void SetName(string Value)
        {
            mstrName = Value;
        }

        public int NumObservations
        {
            get
            {
                return mlngNumObservations;
            }
        }

        public string RegressionKey
        {
            get
            {
                return mstrRegressionKey;
            }

            set
            {
                mstrRegressionKey = value;
            }
        }

        public string NumberDisplayFormat
        {
            get
            {
                return mstrNumberDisplayFormat;
            }

            set
            {
                mstrNumberDisplayFormat = value;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return mblnIsReadOnly;
            }
        }

        internal void SetIsReadOnly(bool Value)
        {
            mblnIsReadOnly = Value;
        }

        internal DataSeries() : base()
        {
            mstrName = "";
            mstrTag = "";
            mstrRegressionKey = "";
            mlngNumObservations = 0;
            // A single slot holds only the unused index 0, so the series starts empty and the
            // first AddObservation grows it.
            mdblData = new double[1];
            mstrNumberDisplayFormat = "General";
            mblnIsReadOnly = false;
            mblnStatsCurrent = false;
        }

        internal void PreAllocateMemory(ref int PreAllocation)
        {
            // Replaces the buffer with PreAllocation+1 zeroed slots but keeps the count, so call
            // it before any values are stored; values already held are dropped.
            mdblData = new double[PreAllocation + 1];
        }

        /// <summary>
        /// Sorts a clone so mdblData keeps its order, then takes the middle of the 1-based sorted
        /// values. For 1,2,3,4, Mid is 2 and the result is (2+3)/2 = 2.5. For 5,1,3 the sorted
        /// values are 1,3,5, Mid is 2 and the result is 3.
        /// </summary>
        private double CalculateMedian()
        {
            double Ret = default;
            int Mid = 0;
            int Rem = 0;
            double[] InternalData = (double[])mdblData.Clone();
            modCommon.QuickSort(ref InternalData, ref mlngNumObservations, SortTypeEnum.dfxSortAscending);
            Rem = mlngNumObservations % 2;
            if (Rem == 0)
            {
                Mid = (int)Math.Round((double)mlngNumObservations / 2);
                Ret = (InternalData[Mid] + InternalData[Mid + 1]) / 2;
            }
            else
            {
                Mid = (mlngNumObservations + 1) / 2;
                Ret = InternalData[Mid];
            }
            return Ret;
        }

        /// <summary>
        /// Writes observation k (1-based) to row k-1 of the given column, so the caller's array is
        /// 0-based and needs at least count rows.
        /// </summary>
        internal void CopyTo2DArray(ref double[,] DataArray, int Column)
        {
            int i = 0;
            var loopTo = mlngNumObservations - 1;
            for (i = 0; i <= loopTo; i++)
                DataArray[i, Column] = mdblData[i + 1];
        }

        /// <summary>
        /// Hands out the buffer itself rather than a copy, including slot 0 and any spare capacity,
        /// so writes through the returned array change this series.
        /// </summary>
        internal void CopyToInternal1DArray(ref double[] DataArray)
        {
            DataArray = mdblData;
        }

        /// <summary>
        /// Unlike CopyTo2DArray, this keeps the internal layout: rows 0..count are written, with
        /// row 0 receiving the unused slot, so the target needs count+1 rows.
        /// </summary>
        internal void CopyToInternal2DArray(ref double[,] DataArray, int Column)
        {
            int i = 0;
            var loopTo = mlngNumObservations;
            for (i = 0; i <= loopTo; i++)
                DataArray[i, Column] = mdblData[i];
        }

        /// <summary>
        /// Adopts the caller's array as the buffer, shared rather than copied; it must follow the
        /// 1-based layout with at least NumObservations+1 slots.
        /// </summary>
        internal void CopyFromInternal1DArray(ref double[] DataArray, ref int NumObservations)
        {
            mlngNumObservations = NumObservations;
            mblnStatsCurrent = false;
            mdblData = DataArray;
        }

        /// <summary>
        /// Reads rows 1..NumObservations into the existing buffer without resizing it, so the
        /// buffer must already hold NumObservations+1 slots, for example from PreAllocateMemory.
        /// </summary>
        internal void CopyFromInternal2DArray(ref double[,] DataArray, ref int NumObservations, int Column)
        {
            int i = 0;
            mlngNumObservations = NumObservations;
            mblnStatsCurrent = false;
            var loopTo = mlngNumObservations;
            for (i = 1; i <= loopTo; i++)
                mdblData[i] = DataArray[i, Column];
        }

        /// <summary>
        /// Returns false for fewer than two values or on any exception, which leaves the flag false
        /// so that Statistic raises its error. Otherwise it computes every statistic and stores
        /// them together.
        /// </summary>
        private bool CalculateStatistics()
        {
            Information.Err().Clear();
            try
            {
                if (mlngNumObservations <= 1)
                {
                    return false;
                }

                int i = 0;
                double hold = 0d;
                double SumOfData = 0d;
                double SumOfDeviations = 0d;
                double TempSQD = 0d;
                double MaxValue, MinValue, MeanValue, RangeValue;
                double AbsDeviations, SquaredDeviations, SkewnessValue, KurtosisValue;
                double MeanSquare, RootMeanSquare, VarianceValue, StandardDeviation, MedianValue;
                var loopTo = mlngNumObservations;

                // Max and Min
                MinValue = mdblData[1];
                MaxValue = MinValue;
                for (i = 1; i <= loopTo; i++)
                {
                    SumOfData = SumOfData + mdblData[i];
                    if (mdblData[i] > MaxValue)
                    {
                        MaxValue = mdblData[i];
                    }

                    if (mdblData[i] < MinValue)
                    {
                        MinValue = mdblData[i];
                    }
                }

                // Mean
                MeanValue = SumOfData / mlngNumObservations;
                AbsDeviations = 0;
                SquaredDeviations = 0;
                SkewnessValue = 0;
                KurtosisValue = 0;
                RangeValue = MaxValue - MinValue;
                var loopTo1 = mlngNumObservations;
                // Second pass over the deviations from the mean; it accumulates the second, third
                // and fourth powers at once by multiplying TempSQD up by hold.
                for (i = 1; i <= loopTo1; i++)
                {
                    hold = mdblData[i] - MeanValue;
                    SumOfDeviations = SumOfDeviations + hold;
                    AbsDeviations = AbsDeviations + Math.Abs(hold);
                    TempSQD = hold * hold;
                    SquaredDeviations = SquaredDeviations + TempSQD;
                    TempSQD *= hold;
                    SkewnessValue = SkewnessValue + TempSQD;
                    TempSQD *= hold;
                    KurtosisValue = KurtosisValue + TempSQD;
                }

                AbsDeviations = AbsDeviations / mlngNumObservations;
                // MeanSquare and RootMeanSquare are built from deviations about the mean, not from
                // the raw values, and divide by n.
                MeanSquare = SquaredDeviations / mlngNumObservations;
                RootMeanSquare = Math.Sqrt(MeanSquare);
                // Sample variance over n-1; the SumOfDeviations term is zero in exact arithmetic.
                // For 1,2,3,4 the mean is 2.5 and the squared deviations sum to 5, so the variance
                // is 5/3, about 1.667, while MeanSquare is 1.25.
                VarianceValue = (SquaredDeviations - Math.Pow(SumOfDeviations, 2d) / mlngNumObservations) / (mlngNumObservations - 1);
                StandardDeviation = Math.Sqrt(VarianceValue);
                // Constant data gives zero variance, and skewness and kurtosis are then set to 0
                // instead of dividing by zero. Kurtosis has 3 subtracted, so a normal shape gives
                // about 0.
                if (VarianceValue != 0)
                {
                    SkewnessValue = SkewnessValue / (mlngNumObservations * Math.Pow(StandardDeviation, 3));
                    KurtosisValue = KurtosisValue / (mlngNumObservations * Math.Pow(VarianceValue, 2)) - 3;
                }
                else
                {
                    SkewnessValue = 0.0d;
                    KurtosisValue = 0.0d;
                }

                // Median
                MedianValue = CalculateMedian();

                // Fields are assigned only after every value is computed, so a failure part way
                // leaves the previous cache in place and the flag false.
                mdblMaximum = MaxValue;
                mdblMinimum = MinValue;
                mdblMean = MeanValue;
                mdblSum = SumOfData;
                mdblMeanAbsoluteDeviation = AbsDeviations;
                mdblMeanSquareDeviation = MeanSquare;
                mdblMedian = MedianValue;
                mdblRange = RangeValue;
                mdblRootMeanSquare = RootMeanSquare;
                mdblStandardDeviation = StandardDeviation;
                mdblSumOfSquaredDeviation = SquaredDeviations;
                mdblVariance = VarianceValue;
                mdblKurtosis = KurtosisValue;
                mdblSkewness = SkewnessValue;
                mblnStatsCurrent = true;
                return true;
            }
            catch (Exception exc)
            {
                Information.Err().Clear();
                mblnStatsCurrent = false;
                return false;
            }
        }

        /// <summary>
        /// ArrayPointer[i] names the old 1-based index that moves to position i; for example
        /// {_,3,1,2} puts the old third value first. The new buffer has exactly count+1 slots,
        /// dropping spare capacity. The statistics flag is kept, since no statistic depends on
        /// order when ArrayPointer is a permutation.
        /// </summary>
        internal void ReArrangeData(ref int[] ArrayPointer)
        {
            int i;
            double[] Temp = new double[mlngNumObservations + 1];
            var loopTo = mlngNumObservations;
            for (i = 1; i <= loopTo; i++)
                Temp[i] = mdblData[ArrayPointer[i]];
            mdblData = Temp;
        }

        /// <summary>
        /// Same 0-based row layout as CopyTo2DArray, but the target is indexed through late
        /// binding, so any object that accepts a two-index assignment works.
        /// </summary>
        internal void CopyTo2DArrayAlt(ref object DataArray, int Column)
        {
            int i = 0;
            var loopTo = mlngNumObservations - 1;
            for (i = 0; i <= loopTo; i++)
                NewLateBinding.LateIndexSet(DataArray, new object[] { i, Column, mdblData[i + 1] }, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public double GetObservation(int ObservationIndex)
        {
            double GetObservation = default;
            // The public index is 0-based and maps to slot index+1, so the valid range is
            // 0..count-1; index 0 reads mdblData[1].
            if (ObservationIndex + 1 > mlngNumObservations | ObservationIndex < 0)
            {
                Information.Err().Raise(-2147220983, "DataFitX", "Observation index out of bounds", modCommon.DFX_ERR_HELP_FILE, 10009);
            }
            else
            {
                GetObservation = mdblData[ObservationIndex + 1];
            }

            return GetObservation;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public string GetObservationFormatted(int ObservationIndex)
        {
            string GetObservationFormatted = default;
            if (ObservationIndex + 1 > mlngNumObservations | ObservationIndex < 0)
            {
                Information.Err().Raise(-2147220983, "DataFitX", "Observation index out of bounds", modCommon.DFX_ERR_HELP_FILE, 10009);
            }
            else if (Operators.CompareString(mstrNumberDisplayFormat, "", false) == 0 | Operators.CompareString(Strings.LCase(mstrNumberDisplayFormat), "general", false) == 0)
            {
                GetObservationFormatted = Conversions.ToString(mdblData[ObservationIndex + 1]);
            }
            else
            {
                GetObservationFormatted = Strings.Format(mdblData[ObservationIndex + 1], mstrNumberDisplayFormat);
            }

            return GetObservationFormatted;
        }
    }
}
