/*
 * Holds one fitted parameter: its name, fitted value, statistics, and the initial estimate that
 * seeds a solve. Value, StandardError and ProbT return data only after the owning
 * RegressionParameters has pushed IsSolved = true to every member; before that they raise the
 * DataFitX "not solved" error. Internal setters let other library code store results, while the
 * public InitialEstimate and InitialEstimateType set EstimateDefined, which
 * RegressionParameters.UseDefaultEstimates reads to decide whether defaults apply.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;

namespace DataFitX3
{
    [System.Runtime.InteropServices.ProgId("RegressionParameter_NET.RegressionParameter")]
    public class RegressionParameter
    {
        /// <summary>
        /// Also used as the collection key by RegressionParameters.Add, and matched by name in
        /// CalculateCovariance.
        /// </summary>
        private string mstrName;

        private double mdblValue;

        private double mdblPreviousValue;
        private double mdblEstimate;
        private bool mblnIsSolved;
        private bool mblnEstimateDefined;
        /// <summary>
        /// Holds an EstimateTypeEnum value as an int; InitializeEstimate resets it to 1 and
        /// InitialEstimateType casts it back.
        /// </summary>
        private int mlngConstant;

        private double mdblCovariance;
        private double mdblStandardError;
        /// <summary>
        /// Write-only in this class, as is mlngErrorDOF below; they are stored through the
        /// ModelStandardError and ErrorDOF setters.
        /// </summary>
        private double mdblModStandardError;
        private double mdblProbT;
        private int mlngErrorDOF;


        public double StandardError
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            get
            {
                double StandardErrorRet = default;
                // The number raised is DFX_ERR_BASE + 29 (DFX_ERR_NO_SOLUTION) with help context
                // 10000 + 29; Err.Raise throws, so the default value is never returned to a
                // caller.
                if (mblnIsSolved)
                {
                    StandardErrorRet = mdblStandardError;
                }
                else
                {
                    Information.Err()
                        .Raise(-2147220963, "DataFitX",
                            "The model is not solved, the requested property is not available",
                            modCommon.DFX_ERR_HELP_FILE, 10029);
                }

                return StandardErrorRet;
            }
        }

        internal void SetStandardError(double Value)
        {
            mdblStandardError = Value;
        }

        /// <summary>
        /// Read-only to callers; the collection sets it once through SetName when the parameter is
        /// added.
        /// </summary>
        public string Name => mstrName;

        internal void SetName(string Value)
        {
            mstrName = Value;
        }

        public double Value
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            get
            {
                double ValueRet = default;
                // Same solved-only guard and error pair as StandardError.
                if (mblnIsSolved)
                {
                    ValueRet = mdblValue;
                }
                else
                {
                    Information.Err()
                        .Raise(-2147220963, "DataFitX",
                            "The model is not solved, the requested property is not available",
                            modCommon.DFX_ERR_HELP_FILE, 10029);
                }

                return ValueRet;
            }
        }

        internal void SetValue(double Value)
        {
            mdblValue = Value;
        }

        internal double Covariance
        {
            get
            {
                return mdblCovariance;
            }
            set { mdblCovariance = value; }
        }

        public double ProbT
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            get
            {
                double ProbTRet = default;
                // Same solved-only guard as Value; the probability itself is computed and stored
                // by other code through SetProbT.
                if (mblnIsSolved)
                {
                    ProbTRet = mdblProbT;
                }
                else
                {
                    Information.Err()
                        .Raise(-2147220963, "DataFitX",
                            "The model is not solved, the requested property is not available",
                            modCommon.DFX_ERR_HELP_FILE, 10029);
                }

                return ProbTRet;
            }
        }

        internal void SetProbT(double Value)
        {
            mdblProbT = Value;
        }

        internal int ErrorDOF
        {
            set { mlngErrorDOF = value; }
        }

        internal double ModelStandardError
        {
            set { mdblModStandardError = value; }
        }

        /// <summary>
        /// Written for every member at once by RegressionParameters.IsSolved, which keeps all
        /// members unlocked or locked together.
        /// </summary>
        internal bool IsSolved
        {
            get
            {
                return mblnIsSolved;
            }
            set { mblnIsSolved = value; }
        }

        /// <summary>
        /// False after InitializeEstimate; set by either public estimate setter, so assigning the
        /// same value as the default still counts as defined.
        /// </summary>
        internal bool EstimateDefined
        {
            get
            {
                return mblnEstimateDefined;
            }
            set { mblnEstimateDefined = value; }
        }

        public double InitialEstimate
        {
            get
            {
                return mdblEstimate;
            }
            set
            {
                // Any assignment marks the estimate as user-supplied, even 1, the default
                // InitializeEstimate uses.
                mdblEstimate = value;
                mblnEstimateDefined = true;
            }
        }

        public EstimateTypeEnum InitialEstimateType
        {
            get
            {
                return (EstimateTypeEnum) mlngConstant;
            }
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            set
            {
                // Only the two listed members are accepted; anything else raises DFX_ERR_BASE + 27
                // (invalid property), and because Raise throws, the stored type and
                // EstimateDefined stay unchanged.
                switch (value)
                {
                    case EstimateTypeEnum.dfxEstimateConstant:
                    case EstimateTypeEnum.dfxEstimateAdjust:

                        break;
                    default:

                        Information.Err()
                            .Raise(-2147220965, "DataFitX", "Invalid property value",
                                modCommon.DFX_ERR_HELP_FILE, 10027);

                        break;
                }

                mlngConstant = (int)value;
                mblnEstimateDefined = true;
            }
        }

        /// <summary>
        /// Read-only to callers; updated only through SetPreviousValue.
        /// </summary>
        public double PreviousValue
        {
            get
            {
                return mdblPreviousValue;
            }
        }

        internal void SetPreviousValue(double Value)
        {
            mdblPreviousValue = Value;
        }


        /// <summary>
        /// Members start unsolved, so the result getters raise until the collection marks them
        /// solved.
        /// </summary>
        internal RegressionParameter()
        {
            mblnIsSolved = false;
        }

        /// <summary>
        /// Hands back both estimate fields through ref parameters in one call, without checking
        /// EstimateDefined.
        /// </summary>
        internal void GetEstimateInfo(ref double EstimateValue, ref EstimateTypeEnum EstimateType)
        {
            EstimateValue = mdblEstimate;
            EstimateType = (EstimateTypeEnum) mlngConstant;
        }

        /// <summary>
        /// Restores estimate 1 and type code 1 and clears EstimateDefined, so UseDefaultEstimates
        /// treats the member as having no user estimate.
        /// </summary>
        internal void InitializeEstimate()
        {
            mdblEstimate = 1d;
            mlngConstant = 1;
            mblnEstimateDefined = false;
        }

        /// <summary>
        /// Stores the value without setting EstimateDefined, unlike the InitialEstimate setter, and
        /// returns null.
        /// </summary>
        internal object CopyEstimate(double dblValue)
        {
            mdblEstimate = dblValue;
            object CopyEstimateRet = default;

            return CopyEstimateRet;
        }
    }
}
