/*
 * Models how a condition index decays with age and fits that curve from a single inspection. Age
 * is the days since 1 January of the install year divided by DAYS_IN_YEAR, and is used as a
 * fraction of design life. ComputeCI projects a CI from A, Alpha, Beta and the terminal CI, and
 * ComputeAlpha solves the same curve for Alpha. ComputeCCI and ComputePaintRPL give a
 * straight-line paint condition and the remaining paint life. The public methods are static and
 * keep no state.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers
{
    public class CI_CurveFitting
    {
        public const double DAYS_IN_YEAR = 365.242199;
        private const int vbNull = 1;

        public struct InspData
        {
            public System.DateTime InspDate;
            public double CI;
            public Inspection_Data.Sources? InspSource;
            public Inspection_Type.InspType InspType;

            public InspData(System.DateTime dtInspDate, double dCI, Inspection_Type.InspType eInspType)
            {
                this.InspDate = dtInspDate;
                this.CI = dCI;
                this.InspType = eInspType;
                this.InspSource = null;
            }
        }

        /// <summary>
        /// Three parallel arrays that grow by one slot on each AddPoint. The X, Y and Weight
        /// setters always write the newest slot, so AddPoint must come first; before any point is
        /// added the arrays are null.
        /// </summary>
        private class DataPoints
        {
            private double[] oX, oY, oWght;

            public void AddPoint(double X, double Y, double Weight)
            {
                AddPoint();

                this.X = X;
                this.Y = Y;
                this.Weight = Weight;
            }

            public void AddPoint()
            {
                if (oX == null)
                {
                    oX = new double[1];
                    oY = new double[1];
                    oWght = new double[1];
                }
                else
                {
                    Array.Resize<double>(ref oX, oX.Length + 1);
                    Array.Resize<double>(ref oY, oY.Length + 1);
                    Array.Resize<double>(ref oWght, oWght.Length + 1);
                }
            }

            public double X
            {
                get { return oX[oX.Length - 1]; }
                set { oX[oX.Length - 1] = value; }
            }

            public double Y
            {
                set { oY[oY.Length - 1] = value; }
            }

            public double Weight
            {
                set { oWght[oWght.Length - 1] = value; }
            }

            public double[] X_Values
            {
                get { return oX; }
            }

            public double[] Y_Values
            {
                get { return oY; }
            }

            public double[] Weight_Values
            {
                get { return oWght; }
            }
        }

        private RSL_Record moDesignLife;
        private Component_Section moSection;
        private ConditionIndexType meConditionType;

        private Component_Section Section
        {
            get { return moSection; }
        }

        private ConditionIndexType ConditionType
        {
            get { return meConditionType; }
        }

        /// <summary>
        /// Orders inspections by InspDate, earliest first, through both the non-generic and the
        /// generic comparer.
        /// </summary>
        private class InspDataAscSort : IComparer, IComparer<InspData>
        {

            public int Compare(object x, object y)
            {
                return DateTime.Compare(((InspData)x).InspDate, ((InspData)y).InspDate);
            }

            public int Compare(InspData x, InspData y)
            {
                return DateTime.Compare(x.InspDate, y.InspDate);
            }
        }

        public struct CurveData
        {
            public int YearBuilt;
            public int ServiceLife;
            public int TerminalCI;
            public double A;
            public double Alpha;
            public double Beta;
            public double RepairAdjFactor;
            public double InflectionPoint;
        }

        public static DateTime GetBuiltDate(int? iYearBuilt)
        {
           if (iYearBuilt == null)
            {
                return DateTime.MinValue;
            }
            else
            {
                return Convert.ToDateTime("1/1/" + iYearBuilt);
            }
        }
        /// <summary>
        /// Age as a fraction of design life: 15 years against a 20-year design life gives 0.75.
        /// </summary>
        private static double ComputeX(int iYearBuilt, DateTime dXDate, double dDesignLife)
        {
            return ComputeSectionAge(iYearBuilt, dXDate) / dDesignLife;
        }

        /// <summary>
        /// Evaluates A * (100/EndCI)^-(max(X/Beta,0)^max(Alpha,0)). With A 100 and EndCI 25 the
        /// base is 4, so at X equal to Beta the result is 25, the terminal CI, and at age 0 with a
        /// positive Alpha it is A. A NaN result is returned as 0.
        /// </summary>
        public static double ComputeCI(double A, double Alpha, double Beta, int YearInstalled, DateTime calculationDate, double DesignLife, short EndCI)
        {
            double dXCI = ComputeX(YearInstalled, calculationDate, DesignLife);
            double dComputeX = A * Math.Pow((100 / (1.0 * EndCI)), -1 * Math.Pow(Math.Max(dXCI / Beta, 0), Math.Max(Alpha, 0)));

            if (double.IsNaN(dComputeX))
                return 0;
            else
                return dComputeX;
        }

        public static double ComputeAgeOfCI(double CI, double A, double Alpha, double Beta, double DesignLife, short EndCI)
        {
            if (CI > A)
                return 0;
            else
                return Math.Pow((-1 * (Math.Log(CI / A) / Math.Log((100 / (1.0 * EndCI))))), (1 / Alpha)) * Beta * DesignLife;
        }

        /// <summary>
        /// dtmEnd is cut to its date before subtracting, so the time of day does not change the
        /// age; 3652.42 days gives 10.0 years.
        /// </summary>
        public static double ComputeSectionAge(int iYearInstalled, DateTime dtmEnd)
        {
            return Convert.ToDateTime(dtmEnd.ToShortDateString()).Subtract(Convert.ToDateTime(GetBuiltDate(iYearInstalled))).TotalDays / DAYS_IN_YEAR;
        }

        /// <summary>
        /// Paint life remaining rises linearly from 0 at CCI 40 to PL at CCI 100 and never goes
        /// below 0. With PL 10 and CCI 70: 10 * 30 / 60 = 5.
        /// </summary>
        public static double ComputePaintRPL(int IC, int CT, int PL, int IY, int CY, int PY)
        {

            double dCCI = ComputeCCI(IC, CT, PL, IY, CY, PY);
            return Math.Max(0, (PL * (dCCI - 40) / 60));
        }

        /// <summary>
        /// An IC of 1 means there is no inspected paint condition, so the CCI falls from 100 by
        /// (100 - CT) / PL for each year since painting. Otherwise it falls from IC at the same
        /// rate for each year since IY. With CT 40, PL 10 and paint five years old: 100 - 5 * 60 /
        /// 10 = 70.
        /// </summary>
        public static double ComputeCCI(int IC, int CT, int PL, int IY, int CY, int PY)
        {
            int paintAge = CY - PY;

            return Math.Max(0, (IC == 1 ? 100 - (paintAge * (100 - CT) / (double)PL) : IC - (CY - IY) * (100 - CT) / (double)PL));
        }

        /// <summary>
        /// Solves the ComputeCI curve for Alpha through the point (X, Y): ln(-ln(Y/A) /
        /// ln(100/TerminalCI)) / ln(X/Beta). If a log is undefined or X/Beta is 1, 2.64 is used
        /// instead; the result is then clamped to 1..20.
        /// </summary>
        public static double ComputeAlpha(double Y, double X, double A, double Beta, double TerminalCI)
        {
            double dTemp;

            if (Beta <= 0 || Y <= 0 || X <= 0 || X == Beta)
            {
                dTemp = 2.64;
            }
            else
            {
                // With A at 100, a Y of 100 would make ln(Y/A) zero and the outer log infinite.
                if (Y == 100)
                    Y = 99.99;

                dTemp = Math.Log((-1 * (Math.Log(Y / A) / Math.Log(100F / TerminalCI)))) / Math.Log(X / Beta);
            }

            return Math.Max(Math.Min(dTemp, 20), 1);
        }

        /// <summary>
        /// The base weight is 1 - (Time2 - Time1), scaled by 0.75 for direct ratings, and the
        /// result is 10 / sqrt(base). A gap of 0.5 on a direct rating gives a base of 0.375 and a
        /// weight of about 16.3; a base of exactly zero returns 0.01.
        /// </summary>
        private double TimeWeight(double Time1, double Time2, Inspection_Type.InspType eInspType)
        {
            double dTW = 0;

            dTW = 1.0 - (Time2 - Time1);
            if (dTW == 0)
                return 0.01;

            if (eInspType == Inspection_Type.InspType.DirectRating)
                dTW *= 0.75;
            else
                dTW *= 1.0;

            return 1 / Math.Sqrt(dTW) * 10;

        }
    }
}
