/*
 * Keeps the parameters of one fit in a VB Collection, in insertion order with one-based positions
 * and optional string keys, together with the fit's covariance matrix. Setting IsSolved pushes the
 * flag to every member so all result getters unlock together. CalculateCovariance resolves two
 * keys or positions to members, finds each member's one-based position by name, and reads that
 * cell of the stored matrix. The constructor first refreshes the module-wide locale separators in
 * modCommon, which the string conversion helpers there depend on. The estimate helpers reset every
 * member or report whether any member received a user estimate.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;

namespace DataFitX3
{
    [System.Runtime.InteropServices.ProgId("RegressionParameters_NET.RegressionParameters")]
    public class RegressionParameters : IEnumerable
    {
        /// <summary>
        /// VB Collection: positions start at 1 and string keys are compared without regard to case.
        /// </summary>
        private Collection mCol;
        private bool mblnIsSolved;
        /// <summary>
        /// Indexed by the one-based positions that CalculateCovariance derives; SetCovariance
        /// stores the caller's array reference, not a copy.
        /// </summary>
        private double[,] mdblCovariance;


        internal bool IsSolved
        {
            get
            {
                return mblnIsSolved;
            }
            // Members added after this setter runs keep their own unsolved state until the flag is
            // set again.
            set
            {
                mblnIsSolved = value;
                RegressionParameter oParameter = default;
                var _with1 = mCol;
                IEnumerator enumParameter = _with1.GetEnumerator();
                while (enumParameter.MoveNext())
                {
                    oParameter = (RegressionParameter) enumParameter.Current;
                    {
                        var _with2 = oParameter;
                        _with2.IsSolved = value;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a string key or a one-based position; a missing key or out-of-range position
        /// becomes DFX_ERR_BASE + 2 ("Invalid key or index", help context 10002) instead of the
        /// framework exception.
        /// </summary>
        public RegressionParameter this[object ParameterIndex]
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            get
            {
                RegressionParameter ItemRet = default;
                // Err is cleared first so a stale error from an earlier call cannot leak into the
                // handler below.
                ProjectData.ClearProjectError();
                try
                {
                    ItemRet = (RegressionParameter) mCol[RuntimeHelpers.GetObjectValue(ParameterIndex)];
                }
                catch (Exception e)
                {
                    ProjectData.SetProjectError(e);
                    Information.Err()
                        .Raise(-2147220990, "DataFitX", "Invalid key or index",
                            modCommon.DFX_ERR_HELP_FILE, 10002);
                    ProjectData.ClearProjectError();
                }

                return ItemRet;
            }
        }

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            get
            {
                int CountRet = default;
                ProjectData.ClearProjectError();
                try
                {
                    // Any failure is reported as the general error, DFX_ERR_BASE + 1 with help
                    // context 10001, with the exception's text appended.
                    CountRet = mCol.Count;
                }
                catch (Exception e)
                {
                    ProjectData.SetProjectError(e);
                    Information.Err()
                        .Raise(-2147220991, "DataFitX",
                            "General Error: " + Information.Err().Description, modCommon.DFX_ERR_HELP_FILE,
                            10001);
                    ProjectData.ClearProjectError();
                }

                return CountRet;
            }
        }

        /// <summary>
        /// Yields the RegressionParameter objects in insertion order, so foreach sees them in the
        /// same order as their one-based positions.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return mCol.GetEnumerator();
        }


        /// <summary>
        /// The new member gets value 0 and default estimates, and its Name equals sKey. An empty
        /// name adds it without a key, so it can be reached only by position; a key already in use
        /// makes Collection.Add throw and nothing is added.
        /// </summary>
        internal RegressionParameter Add(ref string sKey)
        {
            RegressionParameter AddRet = default;
            RegressionParameter sNewMember = new RegressionParameter();
            {
                ref var _with3 = ref sNewMember;
                _with3.SetName(sKey);
                _with3.SetValue(0d);
                _with3.InitializeEstimate();
            }

            if (Strings.Len(sKey) == 0)
            {
                mCol.Add(sNewMember, null, null, null);
            }
            else
            {
                mCol.Add(sNewMember, sKey, null, null);
            }

            AddRet = sNewMember;


            return AddRet;
        }


        internal void Remove(ref object vntIndexKey)
        {
            var argvntIndexKey1 = new object[] { RuntimeHelpers.GetObjectValue(vntIndexKey) };
            bool[] tempRefParam = { true };
            // Late-bound so Collection.Remove picks its key or position overload from the runtime
            // type of vntIndexKey; the flag array lets the call write the argument back into the
            // ref parameter.
            NewLateBinding.LateCall(mCol, null, "Remove", argvntIndexKey1, null, null, tempRefParam, true);
            if (tempRefParam[0])
                vntIndexKey = RuntimeHelpers.GetObjectValue(argvntIndexKey1[0]);
        }


        public RegressionParameters()
        {
            // Must run before the locale conversion helpers in modCommon are used, since they read
            // the separators it fills.
            modCommon.GetLocaleInformation();
            mCol = new Collection();
        }


        /// <summary>
        /// Removes element 1 once per enumeration step, so the collection empties from the front.
        /// </summary>
        internal void RemoveAll()
        {
            RegressionParameter oParameter = default;
            var _with4 = mCol;
            IEnumerator enumParameter = mCol.GetEnumerator();
            while (enumParameter.MoveNext())
            {
                oParameter = (RegressionParameter) enumParameter.Current;

                _with4.Remove(1);
            }
        }

        public void SetDefaultEstimates()
        {
            RegressionParameter oParameter = default;
            var _with5 = mCol;
            IEnumerator enumParameter = _with5.GetEnumerator();
            while (enumParameter.MoveNext())
            {
                oParameter = (RegressionParameter) enumParameter.Current;
                {
                    var _with6 = oParameter;
                    // Resets every member's estimate, value 1 and type code 1, and clears its
                    // EstimateDefined flag.
                    _with6.InitializeEstimate();
                }
            }
        }


        /// <summary>
        /// True only when no member has EstimateDefined set; an empty collection also gives true.
        /// The scan stops at the first defined member.
        /// </summary>
        internal bool UseDefaultEstimates()
        {
            bool UseDefaultEstimatesRet = default;
            RegressionParameter oParameter = default;
            var _with7 = mCol;
            IEnumerator enumParameter = _with7.GetEnumerator();
            while (enumParameter.MoveNext())
            {
                oParameter = (RegressionParameter) enumParameter.Current;
                {
                    var _with8 = oParameter;
                    if (_with8.EstimateDefined)
                    {
                        UseDefaultEstimatesRet = false;
                        return UseDefaultEstimatesRet;
                    }
                }
            }

            UseDefaultEstimatesRet = true;
            return UseDefaultEstimatesRet;
        }


        internal void SetCovariance(ref double[,] covar)
        {
            mdblCovariance = covar;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public double CalculateCovariance(object ParameterIndex1, object ParameterIndex2)
        {
            double CalculateCovarianceRet = default;
            ProjectData.ClearProjectError();
            try
            {
                // When not solved, the Raise below is not caught, because the filter requires
                // mblnIsSolved, so the "not solved" error reaches the caller unchanged. When
                // solved, any failure, such as a bad key or no stored matrix, becomes the general
                // error DFX_ERR_BASE + 1 with the exception text appended.
                if (mblnIsSolved)
                {
                    int iIndex1;
                    int iIndex2;
                    string tName;
                    {
                        // Each index is first resolved to a member so that keys and positions are
                        // handled alike; then the member's Name is looked up again to find its
                        // position.
                        RegressionParameter tParam = (RegressionParameter) mCol[
                            RuntimeHelpers.GetObjectValue(ParameterIndex1)];
                        {
                            var _with9 = tParam;
                            tName = _with9.Name;
                        }

                        // The counter stops at the first member whose Name matches exactly (binary
                        // compare, since TextCompare is false). For key "b" on members a, b, c it
                        // stops at 2. With repeated names the first position wins.
                        iIndex1 = 1;
                        RegressionParameter oParameter = default;
                        var _with10 = mCol;
                        IEnumerator enumParameter = _with10.GetEnumerator();
                        while (enumParameter.MoveNext())
                        {
                            oParameter = (RegressionParameter) enumParameter.Current;
                            if (Operators.CompareString(oParameter.Name, tName, false) == 0)
                            {
                                break;
                            }

                            iIndex1 = checked(iIndex1 + 1);
                        }
                    }

                    {
                        RegressionParameter tParam = (RegressionParameter) mCol[
                            RuntimeHelpers.GetObjectValue(ParameterIndex2)];
                        {
                            var _with11 = tParam;
                            tName = _with11.Name;
                        }

                        iIndex2 = 1;
                        RegressionParameter oParameter = default;
                        var _with12 = mCol;
                        IEnumerator enumParameter = _with12.GetEnumerator();
                        while (enumParameter.MoveNext())
                        {
                            oParameter = (RegressionParameter) enumParameter.Current;
                            if (Operators.CompareString(oParameter.Name, tName, false) == 0)
                            {
                                break;
                            }

                            iIndex2 = checked(iIndex2 + 1);
                        }
                    }

                    // Reads mdblCovariance at the two one-based positions, so the stored matrix
                    // must be indexed in collection order.
                    CalculateCovarianceRet = mdblCovariance[iIndex1, iIndex2];
                }
                else
                {
                    Information.Err()
                        .Raise(-2147220963, "DataFitX",
                            "The model is not solved, the requested property is not available",
                            modCommon.DFX_ERR_HELP_FILE, 10029);
                }
            }
            catch (Exception e) when (mblnIsSolved)
            {
                ProjectData.SetProjectError(e);
                Information.Err()
                    .Raise(-2147220991, "DataFitX",
                        "General Error: " + Information.Err().Description, modCommon.DFX_ERR_HELP_FILE,
                        10001);
                ProjectData.ClearProjectError();
            }

            return CalculateCovarianceRet;
        }
    }
}
