/*
 * Module-wide helpers shared across the library: DataFitX error numbers and messages, locale
 * separator globals, Windows API imports, descriptive statistics, weight normalisation, and a
 * numerical library of linear algebra (Gauss-Jordan, SVD), special functions (gamma, beta, error,
 * Bessel, Airy, Legendre) and sorting. Most numeric routines take 1-based arrays and ref
 * parameters, and report bad input or failure to converge by raising VB error 5000 with Err.Raise,
 * which throws. The special functions build on one another: the incomplete gamma and beta
 * functions rest on gammln, the fractional-order Bessel routines share beschb and chebev, and the
 * Airy and spherical Bessel functions come from those. The locale conversion functions rely on
 * GetLocaleInformation having filled the separator globals first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DataFitX3
{
	[StandardModule]
	internal sealed class modCommon
	{
		public static void Main()
		{
		}

		public const int REG_SZ = 1;
		public const int REG_DWORD = 4;

		public const int HKEY_CURRENT_USER = -2147483647;

		public const int KEY_QUERY_VALUE = 1;
		public const int KEY_ALL_ACCESS = 63;

		public const short ERROR_NONE = 0;

		public const short REG_OPTION_NON_VOLATILE = 0;

		public const string FILE_HEADER = "DataFit:  ";
		public const string CMP_SOURCENAME = "DataFitX";

		/// <summary>
		/// Passed as the help-file argument of every DataFitX error raised here and in the
		/// regression classes; this module never assigns it.
		/// </summary>
		public static string DFX_ERR_HELP_FILE;

		public const int DFX_HELP_CONTEXT_OFFSET = 10000;

		/// <summary>
		/// A raised error number is DFX_ERR_BASE plus one of the codes below, and its help context
		/// is DFX_HELP_CONTEXT_OFFSET plus the same code. For DFX_ERR_NO_SOLUTION: -2147220992 + 29
		/// = -2147220963 and 10000 + 29 = 10029, the pair the RegressionParameter getters raise.
		/// </summary>
		public const int DFX_ERR_BASE = -2147220992;
		public const int DFX_ERR_MAX = -2147155968;
		public const int DFX_ERR_GENERAL = 1;
		public const string DFX_ERR_GENERAL_DESC = "General Error: ";
		public const int DFX_ERR_INVALID_INDEX = 2;
		public const string DFX_ERR_INVALID_INDEX_DESC = "Invalid key or index";
		public const int DFX_ERR_DUPLICATE_NAME = 3;
		public const string DFX_ERR_DUPLICATE_NAME_DESC = "The specified Name is already associated with an object in the DataCollection";
		public const int DFX_ERR_SUBSCRIPT_RANGE = 4;
		public const string DFX_ERR_SUBSCRIPT_RANGE_DESC = "Subscript out of range";
		public const int DFX_ERR_ARRAY_BOUND_EXCEEDED = 5;
		public const string DFX_ERR_ARRAY_BOUND_EXCEEDED_DESC = "Argument for rows or columns exceeds array size";
		public const int DFX_ERR_NO_OBSERVATIONS = 6;
		public const string DFX_ERR_NO_OBSERVATIONS_DESC = "Array does not contain any observations";
		public const int DFX_ERR_STAT_NO_OBSERVATIONS = 7;
		public const string DFX_ERR_STAT_NO_OBSERVATIONS_DESC = "Cannot calculate statistic, series has too few observations";
		public const int DFX_ERR_STAT_CALCULATION = 8;
		public const string DFX_ERR_STAT_CALCULATION_DESC = "Mathematical error occurred calculating requested statistic";
		public const int DFX_ERR_INVALID_OBSERVATION_INDEX = 9;
		public const string DFX_ERR_INVALID_OBSERVATION_INDEX_DESC = "Observation index out of bounds";
		public const int DFX_ERR_FILE_WRITE = 10;
		public const string DFX_ERR_FILE_WRITE_DESC = "Error writing to file";
		public const int DFX_ERR_FILE_READ = 11;
		public const string DFX_ERR_FILE_READ_DESC = "Error reading from file";
		public const int DFX_ERR_SERIES_INCONSISTENT = 12;
		public const string DFX_ERR_SERIES_INCONSISTENT_DESC = "The number of observations for included DataSeries objects must be equal to perform the requested operation";
		public const int DFX_ERR_ARRAYS_INCONSISTENT = 13;
		public const string DFX_ERR_ARRAYS_INCONSISTENT_DESC = "The array dimensions must be equal to perform the requested operation";
		public const int DFX_ERR_ARRAY_DIMENSION = 14;
		public const string DFX_ERR_ARRAY_DIMENSION_DESC = "Invalid array dimensions";
		public const int DFX_ERR_INVALID_SYNTAX = 15;
		public const string DFX_ERR_INVALID_SYNTAX_DESC = "Model definition error, invalid model syntax";
		public const int DFX_ERR_CYCLIC_EXPRESSION = 16;
		public const string DFX_ERR_CYCLIC_EXPRESSION_DESC = "Model definition error, cyclic expression in model was detected";
		public const int DFX_ERR_MISSING_SUBDEFINITION = 17;
		public const string DFX_ERR_MISSING_SUBDEFINITION_DESC = "Model definition error, a reference was made to a model sub-definition that was not defined";
		public const int DFX_ERR_SKIPPED_SUBDEFINITION = 18;
		public const string DFX_ERR_SKIPPED_SUBDEFINITION_DESC = "Model definition error, missing sub-definition";
		public const int DFX_ERR_MISSING_INDEPENDENT = 19;
		public const string DFX_ERR_MISSING_INDEPENDENT_DESC = "Model definition error, no independent variables detected in model";
		public const int DFX_ERR_INDEPENDENT_ORDER = 20;
		public const string DFX_ERR_INDEPENDENT_ORDER_DESC = "Model definition error, at least one independent variable missing";
		public const int DFX_ERR_MISSING_PARAMETERS = 21;
		public const string DFX_ERR_MISSING_PARAMETERS_DESC = "Model definition error, no fitting parameters detected in model";
		public const int DFX_ERR_INVALID_MODELID = 22;
		public const string DFX_ERR_INVALID_MODELID_DESC = "Invalid ID for pre-defined model";
		public const int DFX_ERR_MODEL_UNDEFINED = 23;
		public const string DFX_ERR_MODEL_UNDEFINED_DESC = "The model has not yet been defined, or the current definition is invalid";
		public const int DFX_ERR_X_SERIES_MISSING = 24;
		public const string DFX_ERR_X_SERIES_MISSING_DESC = "Missing independent data series X";
		public const int DFX_ERR_XN_SERIES_MISSING = 25;
		public const string DFX_ERR_XN_SERIES_MISSING_DESC = "Missing independent data series";
		public const int DFX_ERR_Y_SERIES_MISSING = 26;
		public const string DFX_ERR_Y_SERIES_MISSING_DESC = "Missing dependent data series Y";
		public const int DFX_ERR_INVALID_PROPERTY = 27;
		public const string DFX_ERR_INVALID_PROPERTY_DESC = "Invalid property value";
		public const int DFX_ERR_INVALID_ARGUMENT = 28;
		public const string DFX_ERR_INVALID_ARGUMENT_DESC = "Invalid argument";
		public const int DFX_ERR_NO_SOLUTION = 29;
		public const string DFX_ERR_NO_SOLUTION_DESC = "The model is not solved, the requested property is not available";
		public const int DFX_ERR_EVALUATION_FAILED = 30;
		public const string DFX_ERR_EVALUATION_FAILED_DESC = "Error evaluating the model";
		public const int DFX_ERR_DERIVATIVE_FAILED = 31;
		public const string DFX_ERR_DERIVATIVE_FAILED_DESC = "Error calculating the derivative";
		public const int DFX_ERR_OBJECT_READONLY = 32;
		public const string DFX_ERR_OBJECT_READONLY_DESC = "The referenced object is read only";
		public const int DFX_ERR_BLOCKED_ACCESS = 33;
		public const string DFX_ERR_BLOCKED_ACCESS_DESC = "Requested method or property is locked and cannot be accessed during solution";
		public const int DFX_ERR_EXTERNAL_MODEL = 34;
		public const string DFX_ERR_EXTERNAL_MODEL_DESC = "Requested method or property is not valid for external models";
		public const int DFX_ERR_TYPE_MISMATCH = 35;
		public const string DFX_ERR_TYPE_MISMATCH_DESC = "Type mismatch";
		public const int DFX_ERR_UNSUPPORTED_VERSION = 36;
		public const string DFX_ERR_UNSUPPORTED_VERSION_DESC = "Version of DataFit specified in SaveDFT method is not supported";
		public const int DFX_ERR_TEMP_FILEPATH = 37;
		public const string DFX_ERR_TEMP_FILEPATH_DESC = "Could not obtain temporary file name/path from the system";
		public const int DFX_ERR_TEMP_FILEIO = 38;
		public const string DFX_ERR_TEMP_FILEIO_DESC = "Could not create temporary file";
		public const int DFX_ERR_SPLINE_EXTRAPOLATION = 39;
		public const string DFX_ERR_SPLINE_EXTRAPOLATION_DESC = "X value is out of range of fitted spline";
		public const int DFX_ERR_INTEGRAL_FAILED = 40;
		public const string DFX_ERR_INTEGRAL_FAILED_DESC = "Error calculating the integral";
		public const int DFX_ERR_UNSUPPORTED_FEATURE = 41;
		public const string DFX_ERR_UNSUPPORTED_FEATURE_DESC = "The model you are exporting to DataFit has more than 20 independent variables";
		public const int DFX_ERR_ARRAY_EXPECTED = 42;
		public const string DFX_ERR_ARRAY_EXPECTED_DESC = "Expected variant array";
		public const int DFX_ERR_UNEXPECTED_OBJECT = 43;
		public const string DFX_ERR_UNEXPECTED_OBJECT_DESC = "The file contains a solution for the wrong object type";
		public const int DFX_ERR_UNEXPECTED_VERSION = 44;
		public const string DFX_ERR_UNEXPECTED_VERSION_DESC = "The file contains a solution for an unsupported version";

		public const int DFX_ERR_EVAL_EXPIRED = 100;
		public const string DFX_ERR_EVAL_EXPIRED_DESC = "The 30-day evaluation period has expired.";

		public static bool EvaluationOver;

		public const int LOCALE_SLIST = 0xC;
		public const int LOCALE_SDECIMAL = 0xE;
		public const int LOCALE_STHOUSAND = 0xF;
		public const int LOCALE_SSHORTDATE = 0x1F;
		public const int LOCALE_IDATE = 0x21;
		public const int LOCALE_SDATE = 0x1D;
		public const int LOCALE_SNEGATIVESIGN = 0x51;
		public const int LOCALE_SCURRENCY = 0x14;
		public const int LOCALE_STIME = 0x1E;
		[DllImport("kernel32", EntryPoint = "GetUserDefaultLCID", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int GetUserDefaultLCID();
		[DllImport("kernel32", EntryPoint = "GetLocaleInfoA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int GetLocaleInfo(int Locale, int LCType, [MarshalAs(UnmanagedType.VBByRefStr)] ref string LpLcData, int cchData);
		/// <summary>
		/// Filled by GetLocaleInformation and read by StringToUserLocale and StringToDefaultLocale;
		/// they stay null until the first call.
		/// </summary>
		public static string gstrDecimalSep;
		public static string gstrListSep;
		public static string gstrThousandSep;
		public static string gstrDateSep;
		public static string gstrTimeSep;
		public static bool gboolLocaleInitialized = false;

		/// <summary>
		/// Overwrites all five separators on every call with the values of the calling thread's
		/// current culture, so a later culture change is picked up only when it runs again.
		/// </summary>
		public static void GetLocaleInformation()
		{
			// Read the user's separators (the kernel32 GetLocaleInfo calls above are Windows-only; the current culture gives the same values)
			var culture = System.Globalization.CultureInfo.CurrentCulture;
			gstrDecimalSep = culture.NumberFormat.NumberDecimalSeparator;
			gstrListSep = culture.TextInfo.ListSeparator;
			gstrThousandSep = culture.NumberFormat.NumberGroupSeparator;
			gstrDateSep = culture.DateTimeFormat.DateSeparator;
			gstrTimeSep = culture.DateTimeFormat.TimeSeparator;
			gboolLocaleInitialized = true;
		}

		/// <summary>
		/// Rounded to 15 significant digits; atan2, airy, bessik and bessjy use this value rather
		/// than Math.PI.
		/// </summary>
		public const double PI = 3.14159265358979;

		/// <summary>
		/// factTable[i + 1] holds i! for i up to 32, and factLastIndex the highest i filled so far;
		/// factTableInit guards the one-time allocation of the table inside fact.
		/// </summary>
		private static short factLastIndex;
		private static double[] factTable;
		private static StaticLocalInitFlag factTableInit = new StaticLocalInitFlag();

		/// <summary>
		/// ANSI imports whose string arguments are marshalled as VB by-reference strings, so the
		/// callee writes into the caller's string, which must already be as long as the length
		/// passed in.
		/// </summary>
		[DllImport("kernel32", EntryPoint = "GetTempPathA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int GetTempPath(int nBufferLength, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpBuffer);

		[DllImport("kernel32", EntryPoint = "GetTempFileNameA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int GetTempFileName([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpszPath, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpPrefixString, int wUnique, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpTempFileName);

		/// <summary>
		/// The registry imports take and return key handles as int and return a Win32 status code,
		/// with ERROR_NONE (0) meaning success.
		/// </summary>
		[DllImport("advapi32.dll", EntryPoint = "RegCloseKey", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int RegCloseKey(int hKey);

		[DllImport("advapi32.dll", EntryPoint = "RegCreateKeyExA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int RegCreateKeyEx(int hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpSubKey, int Reserved, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpClass, int dwOptions, int samDesired, int lpSecurityAttributes, ref int phkResult, ref int lpdwDisposition);

		[DllImport("advapi32.dll", EntryPoint = "RegOpenKeyExA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int RegOpenKeyEx(int hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpSubKey, int ulOptions, int samDesired, ref int phkResult);

		[DllImport("advapi32.dll", EntryPoint = "RegQueryValueExA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int RegQueryValueExString(int hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValueName, int lpReserved, ref int lpType, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpData, ref int lpcbData);

		[DllImport("advapi32.dll", EntryPoint = "RegQueryValueExA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int RegQueryValueExLong(int hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValueName, int lpReserved, ref int lpType, ref int lpData, ref int lpcbData);

		[DllImport("advapi32.dll", EntryPoint = "RegQueryValueExA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int RegQueryValueExNULL(int hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValueName, int lpReserved, ref int lpType, int lpData, ref int lpcbData);

		[DllImport("advapi32.dll", EntryPoint = "RegSetValueExA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int RegSetValueExString(int hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValueName, int Reserved, int dwType, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValue, int cbData);

		[DllImport("advapi32.dll", EntryPoint = "RegSetValueExA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int RegSetValueExLong(int hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValueName, int Reserved, int dwType, ref int lpValue, int cbData);

		/// <summary>
		/// Returns the full path of a new zero-byte file that the framework creates in the user's
		/// temp folder. Any failure returns an empty string instead of throwing, so callers must
		/// test the result.
		/// </summary>
		public static string GetTempFilePath()
		{
			string tempFilePath;

			try
			{
				// Get temp file path and name
				tempFilePath = My.MyProject.Computer.FileSystem.GetTempFileName();
			}
			catch (Exception)
			{
				tempFilePath = "";
			}

			return tempFilePath;
		}

		/// <summary>
		/// Fills Stats for n observations stored 1-based as XData[row, column]: per-column X
		/// minimum, maximum, mean and standard deviation, Y at those X extremes, X at the Y
		/// extremes, and whole-series Y summaries. The number of columns comes from UBound(XData,
		/// 2), not from n. The Stats arrays must already be allocated (MVStatsType.Initialize). Any
		/// exception, such as a column past the arrays, gives false with Stats partly written.
		/// </summary>
		public static bool GetMVStats(ref double[,] XData, ref double[] YData, ref int n, ref MVStatsType Stats)
		{
			double Average = 0d;
			double YMax = 0d;
			double YMin = 0d;
			double absSum;
			double nsum;
			double tempVal;
			double XMax;
			double XMin;
			double varsum;
			double num = 0d;
			double stddev;

			int i;
			int j;
			//Get the Stats.
			bool returnValue = false;
			try
			{
				// One pass per column finds the sum and the extremes; the strict comparisons keep
				// the first row on ties, so YAtXMin is the Y of the first row holding the minimum
				// X.
				var loopTo = Information.UBound(XData, 2);
				for (i = 1; i <= loopTo; i++)
				{
					num = 0d;
					XMax = XData[1, i];
					XMin = XMax;
					YMin = YData[1];
					YMax = YMin;
					var loopTo1 = n;
					for (j = 1; j <= loopTo1; j++)
					{
						num += XData[j, i];
						if (XMin > XData[j, i])
						{
							XMin = XData[j, i];
							YMin = YData[j];
						} // XMin

						if (XMax < XData[j, i])
						{
							XMax = XData[j, i];
							YMax = YData[j];
						} // XMax

					} // j

					Average = num / n;
					absSum = 0d;
					varsum = 0d;
					nsum = 0d;

					var loopTo2 = n;
					for (j = 1; j <= loopTo2; j++)
					{
						num = XData[j, i] - Average;
						nsum += num;
						absSum += Math.Abs(num);
						tempVal = num * num;
						varsum += tempVal;
					} // j

					absSum /= n;
					// Sample variance: the sum of squared deviations minus (sum of deviations)^2 /
					// n, over n - 1. For X = 1, 2, 3: mean 2, deviations -1, 0, 1, squares summing
					// to 2, nsum 0, so the variance is 2 / 2 = 1 and the deviation 1. With n = 1
					// this is 0 / 0, giving NaN rather than an exception.
					varsum = (varsum - Math.Pow(nsum, 2d) / n) / (n - 1);
					stddev = Math.Sqrt(varsum);

					Stats.XMin[i] = XMin;
					Stats.XMax[i] = XMax;
					Stats.XMean[i] = Average;
					Stats.XStd[i] = stddev;
					Stats.YAtXMin[i] = YMin;
					Stats.YAtXMax[i] = YMax;
				} // i

				// The second pass per column records X at the first Y minimum and maximum. Y's own
				// extremes are recomputed the same way for every column, and after the loop num
				// holds the Y sum from the last pass, which the Y mean below uses.
				var loopTo3 = Information.UBound(XData, 2);
				for (i = 1; i <= loopTo3; i++)
				{
					num = 0d;
					YMax = YData[1];
					YMin = YMax;
					XMin = XData[1, i];
					XMax = XMin;
					var loopTo4 = n;
					for (j = 1; j <= loopTo4; j++)
					{
						num += YData[j];
						if (YMin > YData[j])
						{
							YMin = YData[j];
							XMin = XData[j, i];
						} // YMin

						if (YMax < YData[j])
						{
							YMax = YData[j];
							XMax = XData[j, i];
						} // YMax

					} // j

					Stats.XAtYMin[i] = XMin;
					Stats.XAtYMax[i] = XMax;
				} // i

				Average = num / n;
				absSum = 0d;
				varsum = 0d;
				nsum = 0d;

				var loopTo5 = n;
				for (j = 1; j <= loopTo5; j++)
				{
					num = YData[j] - Average;
					nsum += num;
					absSum += Math.Abs(num);
					tempVal = num * num;
					varsum += tempVal;
				} // j

				absSum /= n;
				varsum = (varsum - Math.Pow(nsum, 2d) / n) / (n - 1);
				stddev = Math.Sqrt(varsum);

				Stats.YMin = YMin;
				Stats.YMax = YMax;
				Stats.YMean = Average;
				Stats.YStd = stddev;

				returnValue = true;
			}
			catch (Exception)
			{
				returnValue = false;
			}
			return returnValue;
		}


		/// <summary>
		/// Turns standard deviations SigIn[1..n] into weights 1 / sigma^2, scaled so their average
		/// is exactly 1. SigNorm is reallocated here with n + 1 slots, so the caller's array is
		/// replaced, not filled. Returns false if an exception occurs, for example when SigIn is
		/// too short.
		/// </summary>
		public static bool NormalizeWeights(ref double[] SigIn, ref double[] SigNorm, ref int n)
		{

			SigNorm = new double[n + 1];

			double mag;

			int i;
			double sum = 0d, avg;
			bool returnValue = false;

			try
			{
				var loopTo = n;
				for (i = 1; i <= loopTo; i++)
				{
					mag = Math.Abs(SigIn[i]);
					// Magnitudes below 1E-150 or above 1E+150 get weight 1, since 1 / sigma^2
					// would overflow to infinity or fall to a denormal near zero at those sizes.
					if (mag < 1E-150)
					{
						SigNorm[i] = 1d;
					}
					else
					{
						if (mag > 1E+150)
						{
							SigNorm[i] = 1d;
						}
						else
						{
							SigNorm[i] = 1d / (SigIn[i] * SigIn[i]);
						}
					}
					sum += SigNorm[i];
				} // i

				// Example: sigmas 1 and 2 give raw weights 1 and 0.25, average 0.625, normalized
				// 1.6 and 0.4.
				avg = sum / n;

				var loopTo1 = n;
				for (i = 1; i <= loopTo1; i++)
				{
					SigNorm[i] = SigNorm[i] / avg;
				} // i

				returnValue = true;
			}
			catch (Exception)
			{
				returnValue = false;
			}

			return returnValue;
		}


		/// <summary>
		/// Finds T such that the Student t cumulative probability with DF degrees of freedom equals
		/// Prob, by bisection on T between 0.25 and 320. A Prob outside the probabilities at those
		/// two ends drives T toward the nearer end.
		/// </summary>
		public static double CriticalT(ref double Prob, ref int DF)
		{
			double returnValue;
			double pcalc;
			short iter;
			short maxIter = 100;
			double T;
			double A;
			double B;
			double TOL;

			TOL = 0.0000001d;

			pcalc = 0.0d;

			A = 0.25d;
			B = 320.0d;
			iter = 0;
			T = 0.0d;

			// Each pass halves [A, B]; the loop ends once the computed probability is within TOL
			// of Prob or after 100 passes.
			while (Math.Abs(pcalc - Prob) > TOL & iter < maxIter)
			{
				T = (A + B) / 2.0d;
				double halfDF = 0.5d * DF;
				double half = 0.5d;
				double one = 1.0d;
				// betai at x = 1 returns exactly 1 (bt is 0 and the symmetric branch is taken), so
				// pcalc = 0.5 + 0.5 * (1 - I_x(DF/2, 1/2)) with x = DF / (DF + T^2), the t
				// cumulative probability at T.
				double fullIntegral = betai(ref halfDF, ref half, ref one);
				double halfDF2 = 0.5d * DF;
				double half2 = 0.5d;
				double xArg = DF / (DF + Math.Pow(T, 2.0d));
				pcalc = 0.5d + 0.5d * (fullIntegral - betai(ref halfDF2, ref half2, ref xArg));
				iter = checked((short)(iter + 1));
				// The probability rises with T, so overshooting Prob moves the upper bound down
				// and undershooting moves the lower bound up.
				if (pcalc - Prob > 0)
				{
					B = T;
				}
				else
				{
					A = T;
				}
			}

			// Rounds to 4 decimals: 2.228139 gives Int(22281.39 + 0.5) = 22281, returned as
			// 2.2281.
			returnValue = Conversion.Int(T * 10000.0d + 0.5d) / 10000.0d;

			return returnValue;
		}



		/// <summary>
		/// Spreads a covariance matrix whose leading mfit-by-mfit block belongs to the fitted
		/// parameters out to the full ma-by-ma layout, placing each row and column at the position
		/// of its parameter among the ma, with zeros for parameters held fixed (IA = 0).
		/// </summary>
		public static void covsrt(ref double[,] covar, ref short npc, ref short ma, ref int[] IA, ref short mfit)
		{
			short i;
			short j;
			short k;
			double swap;

			// Rows and columns mfit + 1..ma are cleared first, since only the leading block holds
			// data.
			k = checked((short)(mfit + 1));
			var loopTo = ma;
			for (i = k; i <= loopTo; i++)
			{
				var loopTo1 = i;
				for (j = 1; j <= loopTo1; j++)
				{
					covar[i, j] = 0.0d;
					covar[j, i] = 0.0d;
				} // j
			} // i

			// Walking from the last parameter back, each fitted one swaps row and column k with j,
			// where k counts down from mfit, so the number of nonzero IA entries must equal mfit.
			// Example: ma = 3, IA[1..3] = 1, 0, 1, mfit = 2: j = 3 swaps with k = 2, j = 2 is
			// skipped, j = 1 swaps with itself, leaving row and column 2 zero.
			k = mfit;
			for (j = ma; j >= 1; j += -1)
			{
				if (IA[j] != 0)
				{
					var loopTo3 = ma;
					for (i = 1; i <= loopTo3; i++)
					{
						swap = covar[i, k];
						covar[i, k] = covar[i, j];
						covar[i, j] = swap;
					} // i
					var loopTo4 = ma;
					for (i = 1; i <= loopTo4; i++)
					{
						swap = covar[k, i];
						covar[k, i] = covar[j, i];
						covar[j, i] = swap;
					} // i
					k = checked((short)(k - 1));
				} // IA
			}   // j

		}

		/// <summary>
		/// Gauss-Jordan elimination with full pivoting on the n-by-n matrix a (1-based): on return
		/// a holds its inverse and b the solution of a x = b. A singular matrix sets ErrString and
		/// raises error 5000, which throws and leaves a and b partly transformed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void gaussj(ref double[,] a, ref short n, ref short np, ref double[] b, ref string ErrString)
		{

			double big, dum, pivinv;
			short i, j, l, m;
			short irow = default, icol = default;
			// ipiv[j] counts how often column j has served as pivot; indxr and indxc record each
			// step's pivot row and column for the unscrambling at the end.
			var ipiv = new short[n + 1];
			var indxr = new short[n + 1];
			var indxc = new short[n + 1];

			for (j = 1; j <= n; j++)
			{
				ipiv[j] = 0;
			} // j

			for (i = 1; i <= n; i++)
			{
				big = 0.0d;
				// Searches unpivoted rows and columns for the largest absolute entry. Because the
				// test is >=, an all-zero candidate can still be picked, and the zero-pivot check
				// below then rejects it.
				for (j = 1; j <= n; j++)
				{
					if (ipiv[j] != 1)
					{
						for (l = 1; l <= n; l++)
						{
							if (ipiv[l] == 0)
							{
								if (Math.Abs(a[j, l]) >= big)
								{
									big = Math.Abs(a[j, l]);
									irow = j;
									icol = l;
								} // a
							}
							else
							{
								// A column already used as pivot being chosen again means no
								// independent pivot remained.
								if (ipiv[l] > 1)
								{
									ErrString = "Singular matrix encountered in gaussian elimination.";
									Information.Err().Raise(5000, null, null, null, null);
								} // ipiv
							}
						} // l
					}
				} // j

				ipiv[icol] = checked((short)(ipiv[icol] + 1));
				// The row swap puts the pivot on the diagonal; b is swapped with it so the
				// right-hand side stays aligned.
				if (irow != icol)
				{
					for (l = 1; l <= n; l++)
					{
						dum = a[irow, l];
						a[irow, l] = a[icol, l];
						a[icol, l] = dum;
					} // l
					dum = b[irow];
					b[irow] = b[icol];
					b[icol] = dum;
				} // irow
				indxr[i] = irow;
				indxc[i] = icol;
				if (a[icol, icol] == 0.0d)
				{
					ErrString = "Singular matrix encountered in gaussian elimination.";
					Information.Err().Raise(5000, null, null, null, null);
				}
				pivinv = 1.0d / a[icol, icol];
				// Setting the pivot to 1 before the row is scaled leaves 1 / pivot there, so the
				// inverse builds up in the storage of a.
				a[icol, icol] = 1.0d;
				for (l = 1; l <= n; l++)
				{
					a[icol, l] = a[icol, l] * pivinv;
				} // l
				b[icol] = b[icol] * pivinv;
				// Clears the pivot column from every other row, applying the same step to b.
				for (m = 1; m <= n; m++)
				{
					if (m != icol)
					{
						dum = a[m, icol];
						a[m, icol] = 0.0d;
						for (l = 1; l <= n; l++)
						{
							a[m, l] = a[m, l] - a[icol, l] * dum;
						} // l
						b[m] = b[m] - b[icol] * dum;
					} // m
				}
			}   // i

			// Row swaps made during elimination become column swaps of the inverse, undone in
			// reverse order.
			for (l = n; l >= 1; l += -1)
			{
				if (indxr[l] != indxc[l])
				{
					for (j = 1; j <= n; j++)
					{
						dum = a[j, indxr[l]];
						a[j, indxr[l]] = a[j, indxc[l]];
						a[j, indxc[l]] = dum;
					} //j
				} //  indxr
			} // l

		}

		/// <summary>
		/// erf(x) as the regularized incomplete gamma P(1/2, x^2), negated for negative x since erf
		/// is odd. In the x &gt;= 0 branch the locals swap roles: x2 holds the shape 1/2 and a
		/// holds x^2. x = 0 gives 0 through gser.
		/// </summary>
		public static double erf(ref double X)
		{
			double value;
			double a;
			double x2;

			if (X < 0)
			{
				a = 0.5d;
				x2 = Math.Pow(X, 2.0d);
				value = -gammp(ref a, ref x2);
			}
			else
			{
				x2 = 0.5d;
				a = Math.Pow(X, 2.0d);
				value = gammp(ref x2, ref a);
			}

			return value;
		}

		/// <summary>
		/// 1 - erf(x): for x &gt;= 0 the upper function Q(1/2, x^2) comes straight from gammq,
		/// avoiding the loss of digits in 1 - P for large x; for negative x it is 1 + P(1/2, x^2).
		/// </summary>
		public static double erfc(ref double X)
		{
			double value;
			double a;
			double x2;

			if (X < 0)
			{
				a = 0.5d;
				x2 = Math.Pow(X, 2.0d);
				value = 1.0d + gammp(ref a, ref x2);
			}
			else
			{
				x2 = 0.5d;
				a = Math.Pow(X, 2.0d);
				value = gammq(ref x2, ref a);
			}

			return value;
		}

		/// <summary>
		/// n! for a non-negative n, floored first: from a table up to 32, otherwise from
		/// exp(gammln(n + 1)). Negative n raises error 5000, and the caller's object n is replaced
		/// by its floored value because it is passed by ref.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static double fact(ref object n)
		{
			// One-time allocation under a lock: State 0 means not built, 2 means being built (a
			// re-entrant call then throws IncompleteInitialization), 1 means ready; the finally
			// marks it ready even if allocation failed.
			lock (factTableInit)
			{
				try
				{
					if (factTableInit.State == 0)
					{
						factTableInit.State = 2;
						factTable = new double[34];
					}
					else if (factTableInit.State == 2)
					{
						throw new IncompleteInitialization();
					}
				}
				finally
				{
					factTableInit.State = 1;
				}
			}

			double returnValue = default;
			short i;

			// factLastIndex is reset on every call, so the table is refilled from 0! each time;
			// only slot 1 (0! = 1) is fixed.
			factLastIndex = 0;

			factTable[1] = 1.0d;

			// Int rounds toward negative infinity, so 4.7 becomes 4 and -0.5 becomes -1, which the
			// next test rejects.
			n = Conversion.Int(Conversions.ToDouble(n));

			if (Operators.ConditionalCompareObjectLess(n, 0, false))
			{
				Information.Err().Raise(5000, null, null, null, null);
			}
			else if (Operators.ConditionalCompareObjectLessEqual(n, factLastIndex, false))
			{
				returnValue = factTable[Conversions.ToInteger(Operators.AddObject(n, 1))];
			}
			else if (Operators.ConditionalCompareObjectLessEqual(n, 32, false))
			{
				// For n = 4 the loop fills table[2] = 1, table[3] = 2, table[4] = 6, table[5] =
				// 24, and table[5] is returned.
				var loopTo = (short)(factLastIndex + 1);
				var loopTo1 = Conversions.ToShort(n);
				for (i = loopTo; i <= loopTo1; i++)
				{
					factTable[i + 1] = i * factTable[i];
				} // i

				factLastIndex = Conversions.ToShort(n);
				returnValue = factTable[Conversions.ToInteger(Operators.AddObject(n, 1))];
			}
			else
			{
				// Above 32 the value would not fit the 34-slot table, so the gamma route is used;
				// exp overflows to infinity for n above about 170.
				double temp = Conversions.ToDouble(Operators.AddObject(n, 1.0d)); // Add one to the value, as gamma function is gamma(X)=(X-1)! instead of factorial X=X!
				returnValue = Math.Exp(gammln(ref temp));
			}

			return returnValue;
		}


		/// <summary>
		/// ln(floor(n)!) via gammln(n + 1), with no table and no check for negative n; the caller's
		/// object n is replaced by its floored value.
		/// </summary>
		public static double factln(ref object n)
		{
			double returnValue;

			n = Conversion.Int(Conversions.ToDouble(n));

			double temp = Conversions.ToDouble(Operators.AddObject(n, 1));
			returnValue = gammln(ref temp);

			return returnValue;
		}


		/// <summary>
		/// ln Gamma(xx) for xx &gt; 0 by a fixed six-term series: ser adds cof[j] / (xx + j) for j
		/// = 1..6, and the result combines it with (xx + 0.5) ln(xx + 5.5) - (xx + 5.5). Slot 0 of
		/// cof is not used.
		/// </summary>
		public static double gammln(ref double xx)
		{
			double returnValue = 0.0d;

			double x;
			double y;
			double[] cof;
			double stp;
			double temp;
			double ser;
			short j;

			cof = new double[7];

			cof[1] = 76.18009172947150d;
			cof[2] = -86.50532032941680d;
			cof[3] = 24.01409824083090d;
			cof[4] = -1.23173957245015d;
			cof[5] = 0.00120865097386618d;
			cof[6] = -5.395239384953E-06d;

			stp = 2.506628274631d;
			x = xx;
			y = x;

			temp = x + 5.5d;
			temp = (x + 0.5d) * Math.Log(temp) - temp;
			ser = 1.000000000190010d;

			j = 1;
			do
			{
				y = y + 1.0d;
				ser = ser + cof[j] / y;
				j = checked((short)(j + 1));
			}
			while (j <= 6);
			returnValue = temp + Math.Log(stp * ser / x);

			return returnValue;
		}


		/// <summary>
		/// Digamma for a positive integer n: -gamma + sum of 1/i for i = 1..n - 1, with the
		/// constant held in the local gamma. For n = 3: -0.5772156649 + 1 + 0.5 = 0.9227843351. n
		/// is floored first, and n &lt;= 0 skips the loop and returns -gamma.
		/// </summary>
		public static double psi(ref object n)
		{

			int i;
			double s;
			double gamma = 0.5772156649d;

			n = Conversion.Int(Conversions.ToDouble(n));

			if (Operators.ConditionalCompareObjectEqual(n, 1, false))
			{
				return -gamma;
			}

			s = 0.0d;
			var loopTo = Conversions.ToInteger(Operators.SubtractObject(n, 1));
			for (i = 1; i <= loopTo; i++)
			{
				s = s + 1.0d / i;
			} // i

			return -gamma + s;
		}

		/// <summary>
		/// Regularized incomplete gamma P(a, x), requiring x &gt;= 0 and a &gt; 0, else error 5000.
		/// Below x = a + 1 the series in gser is used; otherwise gcf gives Q and P = 1 - Q. For a =
		/// 0.5, x = 4 the fraction branch runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static double gammp(ref double a, ref double X)
		{
			double returnValue;
			double gammcf = default;
			double gamser = default;
			double gln = default;

			if (X < 0 | a <= 0.0d)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			if (X < a + 1.0d)
			{
				gser(ref gamser, ref a, ref X, ref gln);
				returnValue = gamser;
			}
			else
			{
				gcf(ref gammcf, ref a, ref X, ref gln);
				returnValue = 1.0d - gammcf;
			}

			return returnValue;
		}

		/// <summary>
		/// Evaluates the continued fraction for Q(a, x) by the modified Lentz method: A1 and b0 are
		/// running ratios, clamped to FPMIN so a zero never reaches a division, and g is their
		/// running product. It stops when a step changes g by under 3E-07 relative, raises 5000
		/// after 100 steps, and returns gln = ln Gamma(a) through the ref parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void gcf(ref double gammcf, ref double a, ref double X, ref double gln)
		{
			double ma;
			double b1;
			double b0;
			double A1;
			double anf;
			double err;
			double g;
			short i;
			short itmax = 100;
			bool converged = false;
			err = 3E-07d;
			double FPMIN = 1E-30d;

			gln = gammln(ref a);
			b1 = X + 1.0d - a;
			b0 = 1.0d / FPMIN;
			A1 = 1.0d / b1;
			g = A1;
			var loopTo = itmax;
			for (i = 1; i <= loopTo; i++)
			{
				ma = -i * (i - a);
				b1 = b1 + 2.0d;
				A1 = ma * A1 + b1;
				if (Math.Abs(A1) < FPMIN)
				{
					A1 = FPMIN;
				}
				b0 = b1 + ma / b0;
				if (Math.Abs(b0) < FPMIN)
				{
					b0 = FPMIN;
				}

				A1 = 1.0d / A1;
				anf = A1 * b0;
				g = g * anf;
				if (Math.Abs(anf - 1.0d) < err)
				{
					converged = true;
					break;
				}
			}

			if (!converged)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			// The fraction is scaled by e^(-x) x^a / Gamma(a), formed inside one exponent from
			// logarithms.
			gammcf = Math.Exp(-X + a * Math.Log(X) - gln) * g;

		}

		/// <summary>
		/// Series for P(a, x): sum = 1/a + x/(a(a+1)) + x^2/(a(a+1)(a+2)) + ..., each term del
		/// built from the previous by multiplying by x/ap. It stops when the term falls below 3E-07
		/// of the sum, or raises 5000 after 100 terms. x &lt;= 0 returns 0 at once, and gln is set
		/// before that test, so callers get it in both cases.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void gser(ref double gamser, ref double a, ref double X, ref double gln)
		{
			double ap;
			double del;
			double sum;
			short n;
			double eps;

			short itmax = 100;
			eps = 3E-07d;

			gln = gammln(ref a);

			if (X <= 0.0d)
			{
				gamser = 0.0d;
			}
			else
			{
				bool converged = false;
				ap = a;
				sum = 1.0d / a;
				del = sum;
				var loopTo = itmax;
				for (n = 1; n <= loopTo; n++)
				{
					ap += 1.0d;
					del = del * X / ap;
					sum += del;
					if (Math.Abs(del) < Math.Abs(sum) * eps)
					{
						converged = true;
						break;
					}
				}

				if (!converged)
				{
					Information.Err().Raise(5000, null, null, null, null);
				}

				gamser = sum * Math.Exp(-X + a * Math.Log(X) - gln);
			}

		}

		/// <summary>
		/// Complement Q(a, x) = 1 - P(a, x), with the same series/fraction split as gammp so that
		/// the branch computed directly carries the accuracy.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static double gammq(ref double a, ref double X)
		{
			double returnValue = 0.0d;
			double gammcf = default;
			double gamser = default;
			double gln = default;

			if (X < 0 | a <= 0.0d)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			if (X < a + 1.0d)
			{
				gser(ref gamser, ref a, ref X, ref gln);
				returnValue = 1.0d - gamser;
			}
			else
			{
				gcf(ref gammcf, ref a, ref X, ref gln);
				returnValue = gammcf;
			}

			return returnValue;
		}


		/// <summary>
		/// Spherical Bessel functions j_n, y_n and their derivatives for n &gt;= 0 and x &gt; 0,
		/// from the ordinary Bessel functions of order n + 0.5 given by bessjy, scaled by factor =
		/// fpio2 / sqrt(x).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void sphbes(ref short n, ref double X, ref double sj, ref double Sy, ref double sjp, ref double syp)
		{

			double factor;
			double fpio2;
			double order;

			fpio2 = 1.2533141d;


			if (n < 0 | X <= 0.0d)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			order = n + 0.5d;
			double rj = default;
			double ry = default;
			double rjp = default;
			double ryp = default;
			bessjy(ref X, ref order, ref rj, ref ry, ref rjp, ref ryp);
			factor = fpio2 / Math.Sqrt(X);
			sj = factor * rj;
			Sy = factor * ry;
			// Derivatives by the product rule: factor varies as x^(-1/2), so d/dx of factor times
			// J is factor times J' minus the value over 2x.
			sjp = factor * rjp - sj / (2.0d * X);
			syp = factor * ryp - Sy / (2.0d * X);
		}


		/// <summary>
		/// Euclidean length sqrt(a^2 + b^2) computed late-bound on objects, so numeric strings and
		/// boxed numbers are converted at run time; unlike pythag it squares the arguments
		/// directly.
		/// </summary>
		public static double Mag(ref object a, ref object b)
		{
			return Math.Sqrt(Conversions.ToDouble(Operators.AddObject(Operators.ExponentObject(a, 2), Operators.ExponentObject(b, 2))));
		}

		/// <summary>
		/// Associated Legendre function P_l^m(x) for 0 &lt;= m &lt;= l and |x| &lt;= 1, else error
		/// 5000. It builds P_m^m, then P_(m+1)^m, then climbs in l with the three-term recurrence.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static double plgndr(ref short l, ref short M, ref double X)
		{
			double returnValue;
			double fact;
			double pll = default;
			double pmm;
			double pmmp1;
			short i;
			short ll;
			pmm = 1.0d;

			if (M < 0 | M > l | Math.Abs(X) > 1.0d)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			if (M > 0)
			{

				// P_m^m = (-1)^m (2m - 1)!! (1 - x^2)^(m/2): each pass multiplies by -fact times
				// somx2, with fact = 1, 3, 5, ...
				double somx2 = Math.Sqrt((1.0d - X) * (1.0d + X));
				fact = 1.0d;
				var loopTo = M;
				for (i = 1; i <= loopTo; i++)
				{
					pmm = pmm * -fact * somx2;
					fact = fact + 2.0d;
				} // i
			}// M

			if (l == M)
			{
				returnValue = pmm;
			}
			else
			{
				pmmp1 = X * (2 * M + 1) * pmm;
				if (l == M + 1)
				{
					returnValue = pmmp1;
				}
				else
				{
					// Example l = 2, m = 0, x = 0.5: pmm = 1, pmmp1 = 0.5, then pll = (0.5 * 3 *
					// 0.5 - 1 * 1) / 2 = -0.125.
					for (ll = checked((short)(M + 2)); ll <= l; ll++)
					{
						pll = ((X * (2 * ll - 1) * pmmp1) - (ll + M - 1) * pmm) / (ll - M);
						pmm = pmmp1;
						pmmp1 = pll;
					}// ll
					returnValue = pll;
				}
			}

			return returnValue;

		}


		/// <summary>
		/// Writes FileString to FilePath after turning every LF into CR LF, returning true on
		/// success. The replacement also hits LFs already preceded by CR, and the changed text is
		/// written back to the caller's FileString since it is passed by ref. PrintLine adds one
		/// more line ending, and OpenMode.Output overwrites any existing file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static bool CreateCRLFTempFile(string FilePath, ref string FileString)
		{
			bool returnValue = false;
			int ChNum = 0;

			try
			{
				string LF, CRLF;

				LF = Constants.vbLf;
				CRLF = Constants.vbCrLf;

				FileString = Strings.Replace(FileString, LF, CRLF, 1, -1, CompareMethod.Binary);

				ChNum = FileSystem.FreeFile();
				FileSystem.FileOpen(ChNum, FilePath, OpenMode.Output);
				FileSystem.PrintLine(ChNum, FileString);
				FileSystem.FileClose(ChNum);
				returnValue = true;
			}
			catch (Exception)
			{
				// ChNum is nonzero only after FreeFile ran, so a failure before that skips the
				// close.
				if (ChNum != 0)
				{
					FileSystem.FileClose(ChNum);
				}
				returnValue = false;
			}

			return returnValue;
		}


		public static void airy(ref double X, ref double ai, ref double bi, ref double aip, ref double bip)
		{
			double absX;
			double z;
			double sqx;
			double third = 1.0d / 3.0d;
			double twoThirds = 2.0d * third;
			double invRt3 = 0.57735027d;
			double pi = PI;
			double i3 = default, k3 = default, i2 = default, k2 = default;
			// The dum locals receive outputs that are not needed here, except that for negative x
			// dum5 and dum6 carry J and Y.
			double dum1 = default, dum2 = default, dum3 = default, dum4 = default, dum5 = default, dum6 = default;


			absX = Math.Abs(X);
			sqx = Math.Sqrt(absX);
			z = twoThirds * absX * sqx;

			if (X > 0d)
			{
				bessik(ref z, ref third, ref i3, ref k3, ref dum1, ref dum2);
				ai = sqx * invRt3 * k3 / pi;
				bi = sqx * (k3 / pi + 2.0d * invRt3 * i3);
				bessik(ref z, ref twoThirds, ref i2, ref k2, ref dum3, ref dum4);
				aip = -X * invRt3 * k2 / pi;
				bip = X * (k2 / pi + 2.0d * invRt3 * i2);
			}
			else if (X < 0d)
			{
				bessjy(ref z, ref third, ref dum5, ref dum6, ref dum1, ref dum2);
				ai = 0.5d * sqx * (dum5 - invRt3 * dum6);
				bi = -0.5d * sqx * (dum6 + invRt3 * dum5);
				bessjy(ref z, ref twoThirds, ref dum5, ref dum6, ref dum3, ref dum4);
				aip = 0.5d * absX * (invRt3 * dum6 + dum5);
				bip = 0.5d * absX * (invRt3 * dum5 - dum6);
			}
			else
			{
				ai = 0.35502805d;
				bi = ai / invRt3;
				aip = -0.2588194d;
				bip = -aip / invRt3;
			}
		}

		/// <summary>
		/// Single-column form of GetMVStats for 1-based arrays of n points: X summaries with Y at
		/// the first X extremes, then Y summaries with X at the first Y extremes. Any exception
		/// returns false with Stats partly written, and n = 1 makes both standard deviations NaN
		/// through 0 / 0.
		/// </summary>
		public static bool GetSVStats(ref double[] XData, ref double[] YData, ref int n, ref SVStatsType Stats)
		{
			bool result = false;


			double Average;
			double YMax;
			double YMin;
			double absSum;
			double nsum;
			double tempVal;
			double XMax;
			double XMin;
			double varsum;
			double num;
			double stddev;

			int j;

			try
			{
				//Get the Stats.
				num = 0d;
				XMax = XData[1];
				XMin = XMax;
				YMin = YData[1];
				YMax = YMin;
				var loopTo = n;
				for (j = 1; j <= loopTo; j++)
				{
					num += XData[j];
					if (XMin > XData[j])
					{
						XMin = XData[j];
						YMin = YData[j];
					} // XMin

					if (XMax < XData[j])
					{
						XMax = XData[j];
						YMax = YData[j];
					} // XMax

				} // j

				Average = num / n;
				absSum = 0d;
				varsum = 0d;
				nsum = 0d;

				var loopTo1 = n;
				for (j = 1; j <= loopTo1; j++)
				{
					num = XData[j] - Average;
					nsum += num;
					absSum += Math.Abs(num);
					tempVal = num * num;
					varsum += tempVal;
				} // j

				absSum /= n;
				varsum = (varsum - Math.Pow(nsum, 2d) / n) / (n - 1);
				stddev = Math.Sqrt(varsum);

				Stats.XMin = XMin;
				Stats.XMax = XMax;
				Stats.XMean = Average;
				Stats.XStd = stddev;
				Stats.YAtXMin = YMin;
				Stats.YAtXMax = YMax;


				num = 0d;
				YMax = YData[1];
				YMin = YMax;
				XMin = XData[1];
				XMax = XMin;

				var loopTo2 = n;
				for (j = 1; j <= loopTo2; j++)
				{
					num += YData[j];
					if (YMin > YData[j])
					{
						YMin = YData[j];
						XMin = XData[j];
					} // YMin

					if (YMax < YData[j])
					{
						YMax = YData[j];
						XMax = XData[j];
					} // YMax

				} // j

				Average = num / n;
				absSum = 0d;
				varsum = 0d;
				nsum = 0d;

				var loopTo3 = n;
				for (j = 1; j <= loopTo3; j++)
				{
					num = YData[j] - Average;
					nsum += num;
					absSum += Math.Abs(num);
					tempVal = num * num;
					varsum += tempVal;
				} // j

				absSum /= n;
				varsum = (varsum - Math.Pow(nsum, 2d) / n) / (n - 1);
				stddev = Math.Sqrt(varsum);

				Stats.YMin = YMin;
				Stats.YMax = YMax;
				Stats.YMean = Average;
				Stats.YStd = stddev;
				Stats.XAtYMin = XMin;
				Stats.XAtYMax = XMax;

				result = true;
			}
			catch (Exception)
			{
				result = false;
			}

			return result;
		}



		/// <summary>
		/// In-place sort of Arr[1..n] without recursion. Ranges of more than 7 elements are
		/// partitioned around a median-of-three pivot; one side is pushed on an explicit stack of
		/// (lower, upper) pairs and the other handled next. Ranges of up to 7 elements are finished
		/// by insertion sort, then the stack is popped until empty. Arr[0] is never touched.
		/// </summary>
		public static void QuickSort(ref double[] Arr, ref int n, SortTypeEnum Direction = SortTypeEnum.dfxSortAscending)
		{

			double X;
			double T;
			int I;
			int P;
			int Lb;
			int L;
			int N;
			int[] Stack;

			int m = 7;
			int StackSize = 50;

			Stack = new int[StackSize + 1];

			if (Direction == SortTypeEnum.dfxSortAscending)
			{ // Put in ascending order.
				Lb = 0;
				L = 1;
				N = n;
				while (true)
				{
					if (N - L < m)
					{
						// Insertion sort on small enough array
						for (I = L + 1; I <= N; I++)
						{
							X = Arr[I];
							// Shifts larger elements right; P ends at L - 1 when X is the
							// smallest, so X lands at L.
							for (P = I - 1; P >= L; P--)
							{
								if (Arr[P] <= X)
								{
									break;
								}
								Arr[P + 1] = Arr[P];
							}

							Arr[P + 1] = X;
						}

						// Loop Back or Exit
						if (Lb == 0)
						{
							break;
						}

						N = Stack[Lb]; // num data to sort
						L = Stack[Lb - 1];    // lower_bound index
						Lb -= 2;
					}
					else
					{
						// Partition array using median of three pivoting
						P = (int)Math.Round((L + N) / 2.0d); // middle of current range
						// Math.Round rounds halves to even, so L = 1, N = 10 gives 5.5 -> 6. The
						// middle element is moved to L + 1, and three compare-swaps order Arr[L]
						// <= Arr[L + 1] <= Arr[N], so Arr[L] and Arr[N] stop the scans below
						// without index checks.
						T = Arr[P];
						Arr[P] = Arr[L + 1];
						Arr[L + 1] = T;
						if (Arr[L] > Arr[N])
						{
							T = Arr[L];
							Arr[L] = Arr[N];
							Arr[N] = T;
						} // Arr(L)

						if (Arr[L + 1] > Arr[N])
						{
							T = Arr[L + 1];
							Arr[L + 1] = Arr[N];
							Arr[N] = T;
						} // Arr(L+1)

						if (Arr[L] > Arr[L + 1])
						{
							T = Arr[L];
							Arr[L] = Arr[L + 1];
							Arr[L + 1] = T;
						} // Arr(L)

						I = L + 1;
						P = N;
						X = Arr[L + 1];
						while (true)
						{
							// scan up
							I += 1;
							if (Arr[I] < X)
							{
								continue;
							}

							// scan down
							do
							{
								P -= 1;
							}
							while (Arr[P] > X);

							if (P < I) // if pointers cross, partitioning complete
							{
								break;
							}

							T = Arr[I]; // otherwise exchange
							Arr[I] = Arr[P];
							Arr[P] = T;
						}

						// The pivot, kept at L + 1 during the scans, moves to P, its final place:
						// everything in L..P-1 is <= it and everything in I..N is >= it.
						Arr[L + 1] = Arr[P];
						Arr[P] = X;

						// push larger subarray on stack and process smaller one
						Lb += 2;

						// grow stack array if needed
						if (Lb > StackSize)
						{
							// Stack[Lb - 1] holds a lower bound and Stack[Lb] an upper one; when
							// Lb passes StackSize the array is copied into one twice as large.
							StackSize = 2 * StackSize;
							Stack = (int[])Utils.CopyArray(Stack, new int[StackSize + 1]);
						}

						// One of [L, P - 1] and [I, N] is pushed and the loop continues with the
						// other.
						if ((N - I + 1) >= (P - 1))
						{
							Stack[Lb] = N;
							Stack[Lb - 1] = I;
							N = P - 1;
						}
						else
						{
							Stack[Lb] = P - 1;
							Stack[Lb - 1] = L;
							L = I;
						}
					}
				}// While True

			}
			else
			{ // Put in descending order.
				// Descending order: the same algorithm with every comparison reversed, so larger
				// values come first and equal values stop the insertion shift.
				Lb = 0;
				L = 1;
				N = n;
				while (true)
				{
					if (N - L < m)
					{
						// Insertion sort on small enough array
						for (I = L + 1; I <= N; I++)
						{
							X = Arr[I];
							for (P = I - 1; P >= L; P--)
							{
								if (Arr[P] >= X)
								{
									break;
								}
								Arr[P + 1] = Arr[P];
							}

							Arr[P + 1] = X;
						}

						// Loop Back or Exit
						if (Lb == 0)
						{
							break;
						}

						N = Stack[Lb]; // num data to sort
						L = Stack[Lb - 1];    // lower_bound index
						Lb -= 2;

					}
					else
					{
						// Partition array using median of three pivoting
						P = (int)Math.Round((L + N) / 2.0d); // middle of current range
						T = Arr[P];
						Arr[P] = Arr[L + 1];
						Arr[L + 1] = T;
						if (Arr[L] < Arr[N])
						{
							T = Arr[L];
							Arr[L] = Arr[N];
							Arr[N] = T;
						} // Arr(L)

						if (Arr[L + 1] < Arr[N])
						{
							T = Arr[L + 1];
							Arr[L + 1] = Arr[N];
							Arr[N] = T;
						} // Arr(L+1)

						if (Arr[L] < Arr[L + 1])
						{
							T = Arr[L];
							Arr[L] = Arr[L + 1];
							Arr[L + 1] = T;
						} // Arr(L)

						I = L + 1;
						P = N;
						X = Arr[L + 1];
						while (true)
						{
							// scan up
							I += 1;
							if (Arr[I] > X)
							{
								continue;
							}

							// scan down
							do
							{
								P -= 1;
							}
							while (Arr[P] < X);

							if (P < I) // if pointers cross, partitioning complete
							{
								break;
							}

							T = Arr[I]; // otherwise exchange
							Arr[I] = Arr[P];
							Arr[P] = T;
						}

						Arr[L + 1] = Arr[P];
						Arr[P] = X;

						// push larger subarray on stack and process smaller one
						Lb += 2;

						// grow stack array if needed
						if (Lb > StackSize)
						{
							StackSize = 2 * StackSize;
							Stack = (int[])Utils.CopyArray(Stack, new int[StackSize + 1]);
						}

						if ((N - I + 1) >= (P - 1))
						{
							Stack[Lb] = N;
							Stack[Lb - 1] = I;
							N = P - 1;
						}
						else
						{
							Stack[Lb] = P - 1;
							Stack[Lb - 1] = L;
							L = I;
						}
					}
				}
			}
		}


		/// <summary>
		/// Sorts Arr[1..n] exactly as QuickSort does and applies every move to Brr as well, so
		/// Brr[i] stays paired with Arr[i]. With Brr = 1..n beforehand, it ends up holding each
		/// sorted value's original position.
		/// </summary>
		public static void QuickSort2(ref double[] Arr, ref int[] Brr, ref int n, SortTypeEnum Direction = SortTypeEnum.dfxSortAscending)
		{

			double X;
			int tempB;
			double T;
			int TB;
			int I;
			int P;
			int Lb;
			int L;
			int N;
			int[] Stack;

			int m = 7;
			int StackSize = 50;

			Stack = new int[StackSize + 1];

			if (Direction == SortTypeEnum.dfxSortAscending)
			{ // Ascending order
				Lb = 0;
				L = 1;
				N = n;
				while (true)
				{
					if (N - L < m)
					{
						// Insertion sort on small enough array
						for (I = L + 1; I <= N; I++)
						{
							X = Arr[I];
							// tempB travels with X through the insertion shift so the pair is
							// reinserted together.
							tempB = Brr[I];
							for (P = I - 1; P >= L; P--)
							{
								if (Arr[P] <= X)
								{
									break;
								}
								Arr[P + 1] = Arr[P];
								Brr[P + 1] = Brr[P];
							}

							Arr[P + 1] = X;
							Brr[P + 1] = tempB;
						}

						// Loop Back or Exit
						if (Lb == 0)
						{
							break;
						}

						N = Stack[Lb]; // num data to sort
						L = Stack[Lb - 1];    // lower_bound index
						Lb -= 2;

					}
					else
					{
						// Partition array using median of three pivoting
						P = (int)Math.Round((L + N) / 2.0d); // middle of current range
						T = Arr[P];
						Arr[P] = Arr[L + 1];
						Arr[L + 1] = T;
						TB = Brr[P];
						Brr[P] = Brr[L + 1];
						Brr[L + 1] = TB;
						if (Arr[L] > Arr[N])
						{
							T = Arr[L];
							Arr[L] = Arr[N];
							Arr[N] = T;
							TB = Brr[L];
							Brr[L] = Brr[N];
							Brr[N] = TB;
						} // Arr(L)
						if (Arr[L + 1] > Arr[N])
						{
							T = Arr[L + 1];
							Arr[L + 1] = Arr[N];
							Arr[N] = T;
							TB = Brr[L + 1];
							Brr[L + 1] = Brr[N];
							Brr[N] = TB;
						} // Arr(L+1)
						if (Arr[L] > Arr[L + 1])
						{
							T = Arr[L];
							Arr[L] = Arr[L + 1];
							Arr[L + 1] = T;
							TB = Brr[L];
							Brr[L] = Brr[L + 1];
							Brr[L + 1] = TB;
						} // Arr(L)

						I = L + 1;
						P = N;
						X = Arr[L + 1];
						// The pivot's companion is saved with X and placed at P together with it
						// after partitioning.
						tempB = Brr[L + 1];

						while (true)
						{
							// scan up
							I += 1;
							if (Arr[I] < X)
							{
								continue;
							}

							// scan down
							do
							{
								P -= 1;
							}
							while (Arr[P] > X);

							if (P < I) // if pointers cross, partitioning complete
							{
								break;
							}

							T = Arr[I]; // otherwise exchange
							Arr[I] = Arr[P];
							Arr[P] = T;
							TB = Brr[I];
							Brr[I] = Brr[P];
							Brr[P] = TB;
						}

						Arr[L + 1] = Arr[P];
						Arr[P] = X;
						Brr[L + 1] = Brr[P];
						Brr[P] = tempB;

						// push larger subarray on stack and process smaller one
						Lb += 2;
						// grow stack array if needed
						if (Lb > StackSize)
						{
							StackSize = 2 * StackSize;
							Stack = (int[])Utils.CopyArray(Stack, new int[StackSize + 1]);
						}

						if ((N - I + 1) >= (P - 1))
						{
							Stack[Lb] = N;
							Stack[Lb - 1] = I;
							N = P - 1;
						}
						else
						{
							Stack[Lb] = P - 1;
							Stack[Lb - 1] = L;
							L = I;
						}
					}
				}// Loop
			}
			else
			{ // Put in descending order.
				Lb = 0;
				L = 1;
				N = n;
				while (true)
				{
					if (N - L < m)
					{
						// Insertion sort on small enough array
						for (I = L + 1; I <= N; I++)
						{
							X = Arr[I];
							tempB = Brr[I];
							for (P = I - 1; P >= L; P--)
							{
								if (Arr[P] >= X)
								{
									break;
								}
								Arr[P + 1] = Arr[P];
								Brr[P + 1] = Brr[P];
							}

							Arr[P + 1] = X;
							Brr[P + 1] = tempB;
						}

						// Loop Back or Exit
						if (Lb == 0)
						{
							break;
						}

						N = Stack[Lb]; // num data to sort
						L = Stack[Lb - 1];    // lower_bound index
						Lb -= 2;

					}
					else
					{
						// Partition array using median of three pivoting
						P = (int)Math.Round((L + N) / 2.0d); // middle of current range
						T = Arr[P];
						Arr[P] = Arr[L + 1];
						Arr[L + 1] = T;
						TB = Brr[P];
						Brr[P] = Brr[L + 1];
						Brr[L + 1] = TB;
						if (Arr[L] < Arr[N])
						{
							T = Arr[L];
							Arr[L] = Arr[N];
							Arr[N] = T;
							TB = Brr[L];
							Brr[L] = Brr[N];
							Brr[N] = TB;
						} // Arr(L)
						if (Arr[L + 1] < Arr[N])
						{
							T = Arr[L + 1];
							Arr[L + 1] = Arr[N];
							Arr[N] = T;
							TB = Brr[L + 1];
							Brr[L + 1] = Brr[N];
							Brr[N] = TB;
						} // Arr(L+1)
						if (Arr[L] < Arr[L + 1])
						{
							T = Arr[L];
							Arr[L] = Arr[L + 1];
							Arr[L + 1] = T;
							TB = Brr[L];
							Brr[L] = Brr[L + 1];
							Brr[L + 1] = TB;
						} // Arr(L)

						I = L + 1;
						P = N;
						X = Arr[L + 1];
						tempB = Brr[L + 1];

						while (true)
						{
							// scan up
							I += 1;
							if (Arr[I] > X)
							{
								continue;
							}

							// scan down
							do
							{
								P -= 1;
							}
							while (Arr[P] < X);

							if (P < I) // if pointers cross, partitioning complete
							{
								break;
							}

							T = Arr[I]; // otherwise exchange
							Arr[I] = Arr[P];
							Arr[P] = T;
							TB = Brr[I];
							Brr[I] = Brr[P];
							Brr[P] = TB;
						}

						Arr[L + 1] = Arr[P];
						Arr[P] = X;
						Brr[L + 1] = Brr[P];
						Brr[P] = tempB;

						// push larger subarray on stack and process smaller one
						Lb += 2;
						// grow stack array if needed
						if (Lb > StackSize)
						{
							StackSize = 2 * StackSize;
							Stack = (int[])Utils.CopyArray(Stack, new int[StackSize + 1]);
						}

						if ((N - I + 1) >= (P - 1))
						{
							Stack[Lb] = N;
							Stack[Lb - 1] = I;
							N = P - 1;
						}
						else
						{
							Stack[Lb] = P - 1;
							Stack[Lb - 1] = L;
							L = I;
						}
					}
				}
			}
		}

		/// <summary>
		/// Evaluates gam1 and gam2 as Chebyshev series of 7 and 8 terms through chebev at xx = 8x^2
		/// - 1, and returns gampl = gam2 - x * gam1 and gammi = gam2 + x * gam1. chebev rejects xx
		/// outside [-1, 1], so |x| must not exceed 0.5; bessik and bessjy pass their xmu, which
		/// lies in [-0.5, 0.5).
		/// </summary>
		public static void beschb(ref double X, ref double gam1, ref double gam2, ref double gampl, ref double gammi)
		{
			var c1 = new double[8];
			var c2 = new double[9];
			short n1 = 7;
			short n2 = 8;
			c1[1] = -1.142022680371168d;
			c1[2] = 0.00651651126707d;
			c1[3] = 0.000308709017308d;
			c1[4] = -3.470626964E-06d;
			c1[5] = 6.943764E-09d;
			c1[6] = 3.678E-11d;
			c1[7] = -1.36E-13d;
			c2[1] = 1.843740587300905d;
			c2[2] = -0.076852840844786d;
			c2[3] = 0.001271927136655d;
			c2[4] = -0.000004971736704d;
			c2[5] = -3.312612E-08d;
			c2[6] = 2.4231E-10d;
			c2[7] = -1.7E-13d;
			c2[8] = -1E-15d;
			double xx = 8.0d * X * X - 1.0d;
			double argX = -1.0d;
			double argX2 = 1.0d;
			gam1 = chebev(ref argX, ref argX2, ref c1, ref n1, ref xx);
			argX = -1.0d;
			argX2 = 1.0d;
			gam2 = chebev(ref argX, ref argX2, ref c2, ref n2, ref xx);
			gampl = gam2 - X * gam1;
			gammi = gam2 + X * gam1;

		}

		/// <summary>
		/// Modified Bessel I_n(x) for integer n &gt;= 2 by downward recurrence, started with 1 and
		/// 0 at an order well above n. The value seen at k = n is saved, and after the loop it is
		/// normalized by bessi0(x) / bi, bi then holding the unscaled I_0. Odd n is negated for
		/// negative x, x = 0 returns 0, and the result comes back boxed as object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static object bessi(ref short n, ref double X)
		{
			object returnValue;
			double tox;
			double bi;
			double bip;
			double bim;
			double bigNo;
			double bigNi;
			short iacc = 40;
			bigNo = 1E+10;
			bigNi = 1E-10;


			if (n < 2.0d)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			if (X == 0)
			{
				returnValue = 0.0d;
				// Result is zero.
			}
			else
			{
				short ax;
				short k;
				tox = 2.0d / Math.Abs(X);
				bip = 0.0d;
				bi = 1.0d;
				returnValue = 0.0d;
				// Starting order: for n = 2, iacc * n = 80 and floor(sqrt 80) = 8, so the
				// recurrence begins at k = 2 * (2 + 8) = 20.
				ax = checked((short)Math.Round(2.0d * (n + Conversion.Int(Math.Sqrt(unchecked((short)(iacc * n)))))));
				for (k = ax; k >= 1; k--)
				{
					// Recurrence I_(k-1) = I_(k+1) + (2k/|x|) I_k. Whenever bi exceeds 1E+10, the
					// running values and the saved answer are all scaled by 1E-10, which leaves
					// the final ratio unchanged.
					bim = bip + k * tox * bi;
					bip = bi;
					bi = bim;
					if (Math.Abs(bi) > bigNo)
					{
						returnValue = Operators.MultiplyObject(returnValue, bigNi);
						bi = bi * bigNi;
						bip = bip * bigNi;
					}
					if (k == n)
					{
						returnValue = bip;
					}
				}
				returnValue = Operators.DivideObject(Operators.MultiplyObject(returnValue, bessi0(ref X)), bi);
				if (X < 0 & n % 2 == 1)
				{
					returnValue = Operators.NegateObject(returnValue);
				}
			}

			return returnValue;
		}


		/// <summary>
		/// I_0(x) by two fixed polynomial fits: in (x/3.75)^2 for |x| &lt; 3.75, and for larger |x|
		/// as e^|x| / sqrt|x| times a polynomial in 3.75/|x|. Only |x| enters, since the function
		/// is even.
		/// </summary>
		public static double bessi0(ref double X)
		{
			double returnValue;
			double a;
			double P1 = 1.0d;
			double p2 = 3.5156229d;
			double p3 = 3.0899424d;
			double p4 = 1.2067492d;
			double p5 = 0.2659732d;
			double p6 = 0.0360768d;
			double p7 = 0.0045813d;
			double q1 = 0.39894228d;
			double q2 = 0.01328592d;
			double q3 = 0.00225319d;
			double q4 = -0.00157565d;
			double q5 = 0.00916281d;
			double q6 = -0.02057706d;
			double q7 = 0.02635537d;
			double q8 = -0.01647633d;
			double q9 = 0.00392377d;
			double y;

			if (Math.Abs(X) < 3.75d)
			{
				y = Math.Pow(X / 3.75d, 2.0d);
				returnValue = P1 + p2 * y + p3 * Math.Pow(y, 2.0d) + p4 * Math.Pow(y, 3.0d) + p5 * Math.Pow(y, 4.0d) + p6 * Math.Pow(y, 5.0d) + p7 * Math.Pow(y, 6.0d);
			}
			else
			{
				a = Math.Abs(X);
				y = 3.75d / a;
				returnValue = Math.Exp(a) / Math.Sqrt(a) * (q1 + q2 * y + q3 * Math.Pow(y, 2.0d) + q4 * Math.Pow(y, 3.0d) + q5 * Math.Pow(y, 4.0d) + q6 * Math.Pow(y, 5.0d) + q7 * Math.Pow(y, 6.0d) + q8 * Math.Pow(y, 7.0d) + q9 * Math.Pow(y, 8.0d));
			}

			return returnValue;
		}


		/// <summary>
		/// I_1(x) with the same two ranges as bessi0; the small branch is odd through its leading
		/// factor x, and the large branch, built from |x|, is negated for negative x.
		/// </summary>
		public static double bessi1(ref double X)
		{
			double returnValue;
			double A;
			double P1 = 0.5d;
			double p2 = 0.87890594d;
			double p3 = 0.51498869d;
			double p4 = 0.15084934d;
			double p5 = 0.02658733d;
			double p6 = 0.00301532d;
			double p7 = 0.00032411d;
			double q1 = 0.39894228d;
			double q2 = -0.03988024d;
			double q3 = -0.00362018d;
			double q4 = 0.00163801d;
			double q5 = -0.01031555d;
			double q6 = 0.02282967d;
			double q7 = -0.02895312d;
			double q8 = 0.01787654d;
			double q9 = -0.00420059d;
			double y;

			if (Math.Abs(X) < 3.75d)
			{
				y = Math.Pow(X / 3.75d, 2.0d);
				returnValue = X * (P1 + p2 * y + p3 * Math.Pow(y, 2.0d) + p4 * Math.Pow(y, 3.0d) + p5 * Math.Pow(y, 4.0d) + p6 * Math.Pow(y, 5.0d) + p7 * Math.Pow(y, 6.0d));
			}
			else
			{
				A = Math.Abs(X);
				y = 3.75d / A;
				returnValue = Math.Exp(A) / Math.Sqrt(A) * (q1 + q2 * y + q3 * Math.Pow(y, 2.0d) + q4 * Math.Pow(y, 3.0d) + q5 * Math.Pow(y, 4.0d) + q6 * Math.Pow(y, 5.0d) + q7 * Math.Pow(y, 6.0d) + q8 * Math.Pow(y, 7.0d) + q9 * Math.Pow(y, 8.0d));
				if (X < 0)
				{
					returnValue = -returnValue;
				}
			}

			return returnValue;

		}

		/// <summary>
		/// Sums the Chebyshev series c[1..M] at X on [a, b] by Clenshaw's recurrence, the first
		/// coefficient entering at half weight. X outside [a, b] raises error 500. For a = -1, b =
		/// 1 the mapped y equals X.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static double chebev(ref double a, ref double b, ref double[] c, ref short M, ref double X)
		{
			double returnValue;
			double sv;
			double d;
			double dd;
			short j;
			double y;
			double y2;

			if ((X - a) * (X - b) > 0d)
			{
				Information.Err().Raise(500, null, null, null, null);
			}

			d = 0.0d;
			dd = 0.0d;
			y = (2.0d * X - a - b) / (b - a); // Change of variable.
			y2 = 2.0d * y;

			for (j = M; j >= 2; j--)
			{
				sv = d;
				d = y2 * d - dd + c[j];
				dd = sv;
			} // j

			returnValue = y * d - dd + 0.5d * c[1]; // Last step is different.

			return returnValue;
		}

		/// <summary>
		/// B(a, b) = Gamma(a) Gamma(b) / Gamma(a + b), formed as exp of a sum of gammln values so
		/// the large gammas are never formed directly.
		/// </summary>
		public static double beta(ref double a, ref double b)
		{
			double returnValue;
			double y = gammln(ref a) + gammln(ref b);
			double temp = a + b;

			returnValue = Math.Exp(y - gammln(ref temp));

			return returnValue;
		}

		/// <summary>
		/// Regularized incomplete beta I_x(a, b) for 0 &lt;= x &lt;= 1, else error 5000. bt is the
		/// prefactor x^a (1 - x)^b / B(a, b), formed from logarithms and taken as 0 at the
		/// endpoints, so x = 0 returns 0 and x = 1 returns exactly 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static double betai(ref double a, ref double b, ref double X)
		{
			double returnValue;
			double bt, y;

			if (X < 0d | X > 1d)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			if (X == 0d | X == 1d)
			{
				bt = 0.0d;
			}
			else
			{
				y = a + b;
				bt = Math.Exp(gammln(ref y) - gammln(ref a) - gammln(ref b) + a * Math.Log(X) + b * Math.Log(1.0d - X));
			}

			// The continued fraction is used directly below x = (a + 1)/(a + b + 2); above it the
			// symmetry I_x(a, b) = 1 - I_(1-x)(b, a) is used.
			if (X < (a + 1.0d) / (a + b + 2.0d))
			{
				returnValue = bt * betacf(ref a, ref b, ref X) / a;
			}
			else
			{
				y = 1.0d - X;
				returnValue = 1.0d - bt * betacf(ref b, ref a, ref y) / b;
			}
			return returnValue;
		}

		/// <summary>
		/// Continued fraction for the incomplete beta by the modified Lentz method. Each of up to
		/// 100 iterations applies an even step (aa from m(b - m)) and an odd step (aa from -(a +
		/// m)(a + b + m)), clamping c and d away from zero with fpmin. It stops once the odd step's
		/// factor del is within 3E-07 of 1; otherwise it raises 5000.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static double betacf(ref double a, ref double b, ref double X)
		{
			double returnValue;
			double aa, c, d, del, h, em;
			short m;
			short two_m;
			bool converged = false;

			short maxit = 100; // max iterations
			double eps = 3E-07d;
			double fpmin = 1E-30d; // numerical small
			double apb = a + b;
			double ap1 = a + 1.0d;
			double am1 = a - 1.0d;
			c = 1.0d;
			d = 1.0d - apb * X / ap1;
			if (Math.Abs(d) < fpmin)
			{
				d = fpmin;
			}

			d = 1.0d / d;
			h = d;

			// Algorithm
			for (m = 1; m <= maxit; m++)
			{
				two_m = checked((short)(2 * m));
				em = m;
				aa = em * (b - em) * X / ((am1 + two_m) * (a + two_m));
				d = 1.0d + aa * d;
				if (Math.Abs(d) < fpmin)
				{
					d = fpmin;
				}
				c = 1.0d + aa / c;
				if (Math.Abs(c) < fpmin)
				{
					c = fpmin;
				}
				d = 1.0d / d;
				h = h * d * c;

				aa = -(a + em) * (apb + em) * X / ((a + two_m) * (ap1 + two_m));
				d = 1.0d + aa * d;
				if (Math.Abs(d) < fpmin)
				{
					d = fpmin;
				}
				c = 1.0d + aa / c;
				if (Math.Abs(c) < fpmin)
				{
					c = fpmin;
				}
				d = 1.0d / d;
				del = d * c;
				h = h * del;

				// Test for convergence
				if (Math.Abs(del - 1.0d) < eps)
				{
					converged = true;
					break;
				}
			} // m

			if (!converged)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			returnValue = h;

			return returnValue;
		}


		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void bessik(ref double X, ref double xnu, ref double ri, ref double rk, ref double rip, ref double rkp)
		{
			double gam1 = default, gam2 = default, gammi = default, gampl = default;
			short maxit = 10000;
			double eps = 1E-16;
			double fpmin = 1E-30;
			double xmin = 2.0d;
			double a, a1, b, c, d, del, del1, delh, dels, e, f, fact, fact2, ff, h, p, pimu, q, q1, q2, qnew, s, sum, sum1, x2, xi, xi2;
			double ril, ril1, rimu, rip1, ripl, ritemp, rk1, rkmu, rkmup, rktemp;
			short l, i, nl;
			bool converged;

			if (X <= 0d | xnu < 0d)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			// nu splits into an integer nl and xmu in [-0.5, 0.5): nu = 1/3 gives nl = 0, xmu =
			// 1/3; nu = 2/3 gives nl = 1, xmu = -1/3.
			nl = checked((short)Math.Round(Conversion.Int(xnu + 0.5d)));
			double xmu = xnu - nl;
			double xmu2 = xmu * xmu;
			xi = 1.0d / X;
			xi2 = 2.0d * xi;
			// h starts at nu/x, and the loop evaluates the fraction for f = I'_nu / I_nu, ending
			// when a step factor is within 1E-16 of 1, else error 5000 after 10000 passes.
			h = xnu * xi;
			if (h < fpmin)
			{
				h = fpmin;
			}
			b = xi2 * xnu;
			d = 0.0d;
			c = h;

			// Continued fraction
			converged = false;
			for (i = 1; i <= maxit; i++)
			{
				b += xi2;
				d = 1.0d / (b + d);
				c = b + 1.0d / c;
				del = c * d;
				h = del * h;
				if (Math.Abs(del - 1.0d) < eps)
				{
					converged = true;
					break;
				}
			}
			if (!converged)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			ril = fpmin;
			ripl = h * ril;
			ril1 = ril;
			rip1 = ripl;
			fact = xnu * xi;
			for (l = nl; l >= 1; l--)
			{
				ritemp = fact * ril + ripl;
				fact -= xi;
				ripl = fact * ritemp + ril;
				ril = ritemp;
			} // l

			f = ripl / ril;
			// For x < 2, K at orders xmu and xmu + 1 come from series whose coefficients use
			// beschb's outputs; fact and fact2 are set to 1 where their quotients would be 0/0
			// (pimu or e below 1E-16).
			if (X < xmin)
			{
				x2 = 0.5d * X;
				pimu = PI * xmu;

				if (Math.Abs(pimu) < eps)
				{
					fact = 1.0d;
				}
				else
				{
					fact = pimu / Math.Sin(pimu);
				}

				d = -Math.Log(x2);
				e = xmu * d;

				if (Math.Abs(e) < eps)
				{
					fact2 = 1.0d;
				}
				else
				{
					fact2 = (Math.Exp(e) - Math.Exp(-e)) / 2.0d / e;
				}

				beschb(ref xmu, ref gam1, ref gam2, ref gampl, ref gammi);

				ff = fact * (gam1 * ((Math.Exp(e) + Math.Exp(-e)) / 2.0d) + gam2 * fact2 * d);
				sum = ff;

				e = Math.Exp(e);

				p = 0.5d * e / gampl;
				q = 0.5d / (e * gammi);
				c = 1.0d;
				d = x2 * x2;
				sum1 = p;

				converged = false;
				for (i = 1; i <= maxit; i++)
				{
					ff = (i * ff + p + q) / (checked((short)(i * i)) - xmu2);
					c = c * d / i;
					p = p / (i - xmu);
					q = q / (i + xmu);
					del = c * ff;
					sum += del;
					del1 = c * (p - i * ff);
					sum1 += del1;

					if (Math.Abs(del) < Math.Abs(sum) * eps)
					{
						converged = true;
						break;
					}

				} // i
				if (!converged)
				{
					Information.Err().Raise(5000, null, null, null, null);
				}

				rkmu = sum;
				rk1 = sum1 * xi2;

			}
			else
			{
				// For x >= 2 a second continued fraction gives K_xmu in s, and through h also
				// K_(xmu+1).
				b = 2.0d * (1.0d + X);
				d = 1.0d / b;

				delh = d;
				h = delh;
				q1 = 0.0d;
				q2 = 1.0d;
				a1 = 0.25d - xmu2;
				c = a1;
				q = c;
				a = -a1;
				s = 1.0d + q * delh;

				converged = false;
				for (i = 2; i <= maxit; i++)
				{
					a -= checked(2 * (i - 1));
					c = -a * c / i;
					qnew = (q1 - b * q2) / a;
					q1 = q2;
					q2 = qnew;
					q += c * qnew;
					b = b + 2.0d;
					d = 1.0d / (b + a * d);
					delh = (b * d - 1.0d) * delh;
					h = h + delh;
					dels = q * delh;
					s += dels;

					if (Math.Abs(dels / s) < eps)
					{
						converged = true;
						break;
					}
				} // i

				if (!converged)
				{
					Information.Err().Raise(5000, null, null, null, null);
				}

				h = a1 * h;

				rkmu = Math.Sqrt(PI / (2.0d * X)) * Math.Exp(-X) / s;
				rk1 = rkmu * (xmu + X + 0.5d - h) * xi;

			}

			// rkmup is K'_xmu; the Wronskian then gives the true I_xmu, and ri, rip rescale the
			// saved order-nu pair by rimu / ril.
			rkmup = xmu * xi * rkmu - rk1;
			rimu = xi / (f * rkmu - rkmup);
			ri = rimu * ril1 / ril;
			rip = (rimu * rip1) / ril;

			// Upward recurrence K_(mu+1) = K_(mu-1) + (2mu/x) K_mu, repeated nl times to reach nu;
			// rkp then follows from K'_nu = (nu/x) K_nu - K_(nu+1).
			for (i = 1; i <= nl; i++)
			{
				rktemp = (xmu + i) * xi2 * rk1 + rkmu;
				rkmu = rk1;
				rk1 = rktemp;
			}

			rk = rkmu;
			rkp = xnu * xi * rkmu - rk1;

		}

		/// <summary>
		/// Bessel J_n(x) for integer n &gt;= 2 (else error 5000). For |x| &gt; n, upward recurrence
		/// from J_0 and J_1 is used; otherwise downward recurrence from an even order m above n,
		/// normalized by J_0 + 2(J_2 + J_4 + ...) = 1. x = 0 returns 0, and odd n is negated for
		/// negative x.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static double bessj(ref short n, ref double X)
		{
			double returnValue;
			double absX;
			double tox;
			double bj;
			double bjm;
			double bjp;
			double sum;
			double bigNo;
			double bigNi;
			short j;
			short m;
			short jsum;
			short iacc = 40;
			bigNo = 1E+10;
			bigNi = 1E-10;


			if (n < 2)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			absX = Math.Abs(X);
			if (absX == 0)
			{
				returnValue = 0.0d;
				// Result is zero.
			}
			else
			{
				if (absX > n)
				{
					tox = 2.0d / absX;
					bjm = bessj0(ref absX);
					bj = bessj1(ref absX);
					var loopTo = checked((short)(n - 1));
					for (j = 1; j <= loopTo; j++)
					{
						bjp = j * tox * bj - bjm;
						bjm = bj;
						bj = bjp;
					} // j
					returnValue = bj;
				}
				else
				{

					tox = 2.0d / absX;
					// m is forced even: for n = 2, floor(sqrt 80) = 8, (2 + 8)/2 = 5, so m = 10.
					m = checked((short)Math.Round(2.0d * Conversion.Int((n + Conversion.Int(Math.Sqrt(unchecked((short)(iacc * n))))) / 2.0d)));
					returnValue = 0.0d;
					jsum = 0;
					sum = 0.0d;
					bjp = 0.0d;
					bj = 1.0d;
					for (j = m; j >= 1; j--)
					{
						bjm = j * tox * bj - bjp;
						bjp = bj;
						bj = bjm;
						if (Math.Abs(bj) > bigNo)
						{
							bj = bj * bigNi;
							bjp = bjp * bigNi;
							returnValue = returnValue * bigNi;
							sum = sum * bigNi;
						}
						// jsum flips between 0 and 1 each step so only even orders, J_0 included,
						// are added; afterwards 2 * sum - bj removes one J_0, matching the
						// normalization identity.
						if (jsum != 0)
						{
							sum = sum + bj;
						}
						jsum = checked((short)(1 - jsum));
						// At j = n, bjp holds the unscaled J_n. It is rescaled with everything
						// else, so the final ratio is unaffected.
						if (j == n)
						{
							returnValue = bjp;
						}
					}

					sum = 2.0d * sum - bj;
					returnValue = returnValue / sum;
				}
			}

			// Adjust for negative X
			if (X < 0 & n % 2 == 1)
			{
				returnValue = -returnValue;
			}

			return returnValue;
		}


		/// <summary>
		/// J_0(x): for |x| &lt; 8 a ratio of two degree-5 polynomials in x^2; otherwise an
		/// asymptotic form with amplitude sqrt(c/|x|) and phase |x| minus a fixed shift, corrected
		/// by polynomials in (8/|x|)^2. Only |x| enters, since J_0 is even.
		/// </summary>
		public static double bessj0(ref double X)
		{
			double returnValue;
			double R1 = 1.0d, r2 = -0.001098628627d, r3 = 2.734510407E-05d, r4 = -2.073370639E-06d, r5 = 2.093887211E-07d;

			double s1 = -0.01562499995d, s2 = 0.0001430488765d, s3 = -6.91114765E-06d, s4 = 7.621095161E-07d, s5 = -9.34945152E-08d;

			double P1 = 57568490574.0d, p2 = -13362590354.0d, p3 = 651619640.7d, p4 = -11214424.18d, p5 = 77392.33017d, p6 = -184.9052456d;

			double Q1 = 57568490411.0d, q2 = 1029532985.0d, q3 = 9494680.718d, q4 = 59272.64853d, q5 = 267.8532712d, q6 = 1.0d;

			double A;
			double S;
			double x2;
			double y;

			if (Math.Abs(X) < 8d)
			{
				y = Math.Pow(X, 2.0d);
				A = P1 + p2 * y + p3 * Math.Pow(y, 2.0d) + p4 * Math.Pow(y, 3.0d) + p5 * Math.Pow(y, 4.0d) + p6 * Math.Pow(y, 5.0d);
				S = Q1 + q2 * y + q3 * Math.Pow(y, 2.0d) + q4 * Math.Pow(y, 3.0d) + q5 * Math.Pow(y, 4.0d) + q6 * Math.Pow(y, 5.0d);
				returnValue = A / S;
			}
			else
			{
				x2 = Math.Abs(X);
				double Z = 8.0d / x2;
				y = Math.Pow(Z, 2.0d);
				double XX = x2 - 0.785398164d;
				A = R1 + r2 * y + r3 * Math.Pow(y, 2.0d) + r4 * Math.Pow(y, 3.0d) + r5 * Math.Pow(y, 4.0d);
				S = s1 + s2 * y + s3 * Math.Pow(y, 2.0d) + s4 * Math.Pow(y, 3.0d) + s5 * Math.Pow(y, 4.0d);
				returnValue = Math.Sqrt(0.636619772d / x2) * (Math.Cos(XX) * A - Z * Math.Sin(XX) * S);
			}

			return returnValue;

		}



		/// <summary>
		/// J_1(x) with the same two ranges as bessj0; the small branch is odd through its factor x
		/// and the large one through Math.Sign(x).
		/// </summary>
		public static double bessj1(ref double X)
		{
			double returnValue;
			double R1 = 1.0d, r2 = 0.00183105d, r3 = -3.516396496E-05d, r4 = 2.457520174E-06d, r5 = -2.40337019E-07d;

			double s1 = 0.04687499995d, s2 = -0.0002002690873d, s3 = 8.449199096E-06d, s4 = -8.8228987E-07d, s5 = 1.05787412E-07d;

			double P1 = 72362614232.0d, p2 = -7895059235.0d, p3 = 242396853.1d, p4 = -2972611.439d, p5 = 15704.4826d, p6 = -30.16036606d;

			double Q1 = 144725228442.0d, q2 = 2300535178.0d, q3 = 18583304.74d, q4 = 99447.43394d, q5 = 376.9991397d, q6 = 1.0d;

			double A;
			double S;
			double absX;
			double y;

			if (Math.Abs(X) < 8d)
			{
				y = Math.Pow(X, 2.0d);
				A = P1 + p2 * y + p3 * Math.Pow(y, 2.0d) + p4 * Math.Pow(y, 3.0d) + p5 * Math.Pow(y, 4.0d) + p6 * Math.Pow(y, 5.0d);
				S = Q1 + q2 * y + q3 * Math.Pow(y, 2.0d) + q4 * Math.Pow(y, 3.0d) + q5 * Math.Pow(y, 4.0d) + q6 * Math.Pow(y, 5.0d);
				returnValue = X * A / S;
			}
			else
			{
				absX = Math.Abs(X);
				double Z = 8.0d / absX;
				y = Math.Pow(Z, 2.0d);
				double XX = absX - 2.356194491d;
				A = R1 + r2 * y + r3 * Math.Pow(y, 2.0d) + r4 * Math.Pow(y, 3.0d) + r5 * Math.Pow(y, 4.0d);
				S = s1 + s2 * y + s3 * Math.Pow(y, 2.0d) + s4 * Math.Pow(y, 3.0d) + s5 * Math.Pow(y, 4.0d);
				returnValue = Math.Sqrt(0.636619772d / absX) * (Math.Cos(XX) * A - Z * Math.Sin(XX) * S) * Math.Sign(X);
			}

			return returnValue;

		}

		/// <summary>
		/// Bessel J_nu, Y_nu and their derivatives for x &gt; 0, nu &gt;= 0, in the same scheme as
		/// bessik. A continued fraction gives J'_nu / J_nu, downward recurrence reaches a small
		/// order xmu, Y at xmu comes from a series (x &lt; 2) or a complex continued fraction (x
		/// &gt;= 2), and the Wronskian J Y' - J' Y = w fixes the scale of J. Y then climbs to nu by
		/// upward recurrence.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void bessjy(ref double X, ref double xnu, ref double rj, ref double ry, ref double rjp, ref double ryp)
		{
			double gam1 = default, gam2 = default, gammi = default, gampl = default;
			short maxit = 10000;
			double eps = 1E-16;
			double fpmin = 1E-30;
			double xmin = 2.0d;
			double a, b, br, bi, c, ci, cr, d, del, del1, den, di, dli, dlr, dr, e, f, fact, fact2, fact3, ff, gam, h, p, pimu, pimu2, q, r, sum, sum1, temp, w, x2, xi, xi2;
			double rjl, rjl1, rjmu, rjp1, rjpl, rjtemp, ry1, rymu, rymup, rytemp;
			short l, i, nl, isign;
			bool converged;

			if (X <= 0d | xnu < 0d)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			// For x < 2, nl is nu rounded to nearest; for x >= 2 it is max(0, floor(nu - x +
			// 1.5)), which keeps xmu below x - 0.5. Example nu = 1/3, x = 3: floor(-1.17) = -2, so
			// nl = 0 and xmu = 1/3.
			if (X < xmin)
			{
				nl = checked((short)Math.Round(Conversion.Int(xnu + 0.5d)));
			}
			else
			{
				nl = checked((short)Math.Round(Math.Max(0.0d, Conversion.Int(xnu - X + 1.5d))));
			}

			double xmu = xnu - nl;
			double xmu2 = xmu * xmu;
			xi = 1.0d / X;
			xi2 = 2.0d * xi;
			w = xi2 / PI;
			isign = 1;
			h = xnu * xi;
			if (h < fpmin)
			{
				h = fpmin;
			}
			b = xi2 * xnu;
			d = 0.0d;
			c = h;

			// Continued fraction
			converged = false;
			for (i = 1; i <= maxit; i++)
			{
				b = b + xi2;
				d = b - d;
				if (Math.Abs(d) < fpmin)
				{
					d = fpmin;
				}
				c = b - 1.0d / c;
				if (Math.Abs(c) < fpmin)
				{
					c = fpmin;
				}
				d = 1.0d / d;
				del = c * d;
				h = del * h;
				// isign records sign changes of the denominators, giving the sign of the starting
				// J value, since J may be negative.
				if (d < 0)
				{
					isign = checked((short)(-isign));
				}

				if (Math.Abs(del - 1.0d) < eps)
				{
					converged = true;
					break;
				}
			} // i

			if (!converged)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			rjl = isign * fpmin;
			rjpl = h * rjl;
			rjl1 = rjl;
			rjp1 = rjpl;
			fact = xnu * xi;
			for (l = nl; l >= 1; l--)
			{
				rjtemp = fact * rjl + rjpl;
				fact -= xi;
				rjpl = fact * rjtemp - rjl;
				rjl = rjtemp;
			} // l

			// If the recurrence lands exactly on zero, eps replaces it so the ratio f stays
			// finite.
			if (rjl == 0d)
			{
				rjl = eps;
			}
			f = rjpl / rjl;

			// Series branch: Y at orders xmu and xmu + 1 come from series built on beschb's
			// outputs, the term r adding the q-dependent part; J_xmu then follows from the
			// Wronskian.
			if (X < xmin)
			{
				x2 = 0.5d * X;
				pimu = PI * xmu;
				if (Math.Abs(pimu) < eps)
				{
					fact = 1.0d;
				}
				else
				{
					fact = pimu / Math.Sin(pimu);
				}
				d = -Math.Log(x2);
				e = xmu * d;
				if (Math.Abs(e) < eps)
				{
					fact2 = 1.0d;
				}
				else
				{
					fact2 = (Math.Exp(e) - Math.Exp(-e)) / 2.0d / e;
				}

				beschb(ref xmu, ref gam1, ref gam2, ref gampl, ref gammi);

				ff = 2.0d / PI * fact * (gam1 * ((Math.Exp(e) + Math.Exp(-e)) / 2.0d) + gam2 * fact2 * d);
				e = Math.Exp(e);
				p = e / (gampl * PI);
				q = 1.0d / (e * PI * gammi);
				pimu2 = 0.5d * pimu;
				if (Math.Abs(pimu2) < eps)
				{
					fact3 = 1.0d;
				}
				else
				{
					fact3 = Math.Sin(pimu2) / pimu2;
				}
				r = PI * pimu2 * fact3 * fact3;
				c = 1.0d;
				d = -x2 * x2;
				sum = ff + r * q;
				sum1 = p;

				converged = false;
				for (i = 1; i <= maxit; i++)
				{
					ff = (i * ff + p + q) / (checked((short)(i * i)) - xmu2);
					c = c * d / i;
					p = p / (i - xmu);
					q = q / (i + xmu);
					del = c * (ff + r * q);
					sum = sum + del;
					del1 = c * p - i * del;
					sum1 = sum1 + del1;
					if (Math.Abs(del) < (1.0d + Math.Abs(sum)) * eps)
					{
						converged = true;
						break;
					}
				} // i

				if (!converged)
				{
					Information.Err().Raise(5000, null, null, null, null);
				}

				rymu = -sum;
				ry1 = -sum1 * xi2;
				rymup = xmu * xi * rymu - ry1;
				rjmu = w / (rymup - f * rymu);
			}
			else
			{
				// For x >= 2 the complex fraction p + iq is evaluated with real and imaginary
				// parts kept separately (br, bi, cr, ci, dr, di), each clamped away from zero,
				// stopping when the complex step factor is within 1E-16 of 1.
				a = 0.25d - xmu2;
				p = -0.5d * xi;
				q = 1.0d;
				br = 2.0d * X;
				bi = 2.0d;
				fact = a * xi / (p * p + q * q);
				cr = br + q * fact;
				ci = bi + p * fact;
				den = br * br + bi * bi;
				dr = br / den;
				di = -bi / den;
				dlr = cr * dr - ci * di;
				dli = cr * di + ci * dr;
				temp = p * dlr - q * dli;
				q = p * dli + q * dlr;
				p = temp;

				converged = false;
				for (i = 2; i <= maxit; i++)
				{
					a += checked(2 * (i - 1));
					bi += 2.0d;
					dr = a * dr + br;
					di = a * di + bi;
					if (Math.Abs(dr) + Math.Abs(di) < fpmin)
					{
						dr = fpmin;
					}
					fact = a / (cr * cr + ci * ci);
					cr = br + cr * fact;
					ci = bi - ci * fact;
					if (Math.Abs(cr) + Math.Abs(ci) < fpmin)
					{
						cr = fpmin;
					}
					den = dr * dr + di * di;
					dr = dr / den;
					di = -di / den;
					dlr = cr * dr - ci * di;
					dli = cr * di + ci * dr;
					temp = p * dlr - q * dli;
					q = p * dli + q * dlr;
					p = temp;
					if (Math.Abs(dlr - 1.0d) + Math.Abs(dli) < eps)
					{
						converged = true;
						break;
					}
				} // i

				if (!converged)
				{
					Information.Err().Raise(5000, null, null, null, null);
				}

				// gam is Y_xmu / J_xmu; with the Wronskian it yields |J_xmu|, whose sign is taken
				// from the recurrence value rjl.
				gam = (p - f) / q;
				rjmu = Math.Sqrt(w / ((p - f) * gam + q));
				rjmu = Math.Sign(rjl) * Math.Abs(rjmu);
				rymu = rjmu * gam;
				rymup = rymu * (p + q / gam);
				ry1 = xmu * xi * rymu - rymup;
			}

			// J and J' at order nu are the saved starting pair scaled by J_xmu / rjl; Y climbs by
			// Y_(mu+1) = (2mu/x) Y_mu - Y_(mu-1), and ryp follows from Y'_nu = (nu/x) Y_nu -
			// Y_(nu+1).
			fact = rjmu / rjl;
			rj = rjl1 * fact;
			rjp = rjp1 * fact;
			for (i = 1; i <= nl; i++)
			{
				rytemp = (xmu + i) * xi2 * ry1 - rymu;
				rymu = ry1;
				ry1 = rytemp;
			} // i

			ry = rymu;
			ryp = xnu * xi * rymu - ry1;

		}


		/// <summary>
		/// K_n(x) for integer n &gt;= 2 by upward recurrence K_(j+1) = K_(j-1) + (2j/x) K_j from
		/// K_0 and K_1; for n = 2 one step gives K_0 + (2/x) K_1. This direction needs no
		/// normalization pass for K.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static double bessk(ref short n, ref double X)
		{
			double returnValue = default;

			if (n < 2)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			double tox;
			double bk;
			double bkm;
			double bkp;
			short j;
			tox = 2.0d / X;
			bkm = bessk0(ref X);
			bk = bessk1(ref X);

			var loopTo = checked((short)(n - 1));
			for (j = 1; j <= loopTo; j++)
			{
				bkp = bkm + j * tox * bk;
				bkm = bk;
				bk = bkp;
			} // j

			returnValue = bk;

			return returnValue;
		}



		/// <summary>
		/// K_0(x): for x &lt;= 2, -ln(x/2) I_0(x) plus a polynomial in x^2/4; above that,
		/// e^(-x)/sqrt(x) times a polynomial in 2/x. x &lt;= 0 sends a non-positive value to
		/// Math.Log, giving NaN or infinity.
		/// </summary>
		public static double bessk0(ref double X)
		{
			double returnValue;
			double a;
			double epsilonGamma = -0.57721566d;
			double p1 = 0.42278420d;
			double p2 = 0.23069756d;
			double p3 = 0.03488590d;
			double p4 = 0.00262698d;
			double p5 = 0.00010750d;
			double p6 = 0.00000740d;
			double q1 = 1.25331414d;
			double q2 = -0.07832358d;
			double q3 = 0.02189568d;
			double q4 = -0.01062446d;
			double q5 = 0.00587872d;
			double q6 = -0.00251540d;
			double q7 = 0.00053208d;
			double y;

			if (X <= 2.0d)
			{
				y = Math.Pow(X, 2.0d) / 4.0d;
				a = -Math.Log(X / 2.0d) * bessi0(ref X) + (epsilonGamma + p1 * y + p2 * Math.Pow(y, 2.0d) + p3 * Math.Pow(y, 3.0d) + p4 * Math.Pow(y, 4.0d) + p5 * Math.Pow(y, 5.0d) + p6 * Math.Pow(y, 6.0d));
			}
			else
			{
				y = 2.0d / X;
				a = Math.Exp(-X) / Math.Sqrt(X) * (q1 + q2 * y + q3 * Math.Pow(y, 2.0d) + q4 * Math.Pow(y, 3.0d) + q5 * Math.Pow(y, 4.0d) + q6 * Math.Pow(y, 5.0d) + q7 * Math.Pow(y, 6.0d));
			}

			returnValue = a;

			return returnValue;
		}



		/// <summary>
		/// K_1(x) with the same ranges as bessk0: ln(x/2) I_1(x) plus (1/x) times a polynomial for
		/// x &lt;= 2, the exponential form above.
		/// </summary>
		public static double bessk1(ref double X)
		{
			double returnValue;
			double a;
			double p1 = 1.0d;
			double p2 = 0.15443144d;
			double p3 = -0.67278579d;
			double p4 = -0.18156897d;
			double p5 = -0.01919402d;
			double p6 = -0.00110404d;
			double p7 = -0.00004686d;
			double q1 = 1.25331414d;
			double q2 = 0.23498619d;
			double q3 = -0.03655620d;
			double q4 = 0.01504268d;
			double q5 = -0.00780353d;
			double q6 = 0.00325614d;
			double q7 = -0.00068245d;
			double y;

			if (X <= 2.0d)
			{
				y = Math.Pow(X, 2.0d) / 4.0d;
				a = Math.Log(X / 2.0d) * bessi1(ref X) + 1.0d / X * (p1 + p2 * y + p3 * Math.Pow(y, 2.0d) + p4 * Math.Pow(y, 3.0d) + p5 * Math.Pow(y, 4.0d) + p6 * Math.Pow(y, 5.0d) + p7 * Math.Pow(y, 6.0d));
			}
			else
			{
				y = 2.0d / X;
				a = Math.Exp(-X) / Math.Sqrt(X) * (q1 + q2 * y + q3 * Math.Pow(y, 2.0d) + q4 * Math.Pow(y, 3.0d) + q5 * Math.Pow(y, 4.0d) + q6 * Math.Pow(y, 5.0d) + q7 * Math.Pow(y, 6.0d));
			}

			returnValue = a;
			return returnValue;


		}

		/// <summary>
		/// Y_n(x) for integer n &gt;= 2 by upward recurrence Y_(j+1) = (2j/x) Y_j - Y_(j-1) from
		/// Y_0 and Y_1. For n = 3: Y_2 = (2/x) Y_1 - Y_0, then Y_3 = (4/x) Y_2 - Y_1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static double bessy(ref short n, ref double X)
		{
			double returnValue = default;

			if (n < 2)
			{
				Information.Err().Raise(5000, null, null, null, null);
			}

			double tox;
			double by;
			double bym;
			double byp;
			short j;
			tox = 2.0d / X;
			by = bessy1(ref X);
			bym = bessy0(ref X);

			var loopTo = checked((short)(n - 1));
			for (j = 1; j <= loopTo; j++)
			{
				byp = j * tox * by - bym;
				bym = by;
				by = byp;
			} // j

			returnValue = by;

			return returnValue;
		}


		/// <summary>
		/// |X| with the sign of Y, Y = 0 counting as positive: sign(-3, 0) = 3, sign(3, -0.1) = -3.
		/// </summary>
		public static double sign(ref double X, ref double Y)
		{
			double returnValue;
			short signVar;
			double absVal;

			absVal = Math.Abs(X);

			if (Y >= 0)
			{
				signVar = 1;
			}
			else
			{
				signVar = -1;
			}

			returnValue = signVar * absVal;

			return returnValue;
		}


		/// <summary>
		/// sqrt(a^2 + b^2) with the larger magnitude factored out so only a ratio of at most 1 is
		/// squared. For a = 3, b = 4: 4 * sqrt(1 + 0.5625) = 5. Both zero gives 0 instead of
		/// dividing by zero.
		/// </summary>
		public static double pythag(ref double a, ref double b)
		{
			double returnValue;
			double absa;
			double absb;

			absa = Math.Abs(a);
			absb = Math.Abs(b);

			if (absa > absb)
			{
				returnValue = absa * Math.Sqrt(1 + Math.Pow(absb / absa, 2.0d));
			}
			else
			{
				if (absb == 0)
				{
					returnValue = 0.0d;
				}
				else
				{
					returnValue = absb * Math.Sqrt(1.0d + Math.Pow(absa / absb, 2.0d));
				}
			}

			return returnValue;
		}



		/// <summary>
		/// Y_0(x) for x &gt; 0: below 8 a rational function in x^2 plus a J_0(x) ln x term; above,
		/// the same asymptotic correction polynomials as bessj0 with sine and cosine exchanged.
		/// </summary>
		public static double bessy0(ref double X)
		{
			double returnValue;
			double a;
			double R1 = 1.0d;
			double r2 = -0.001098628627d;
			double r3 = 2.734510407E-05d;
			double r4 = -2.073370639E-06d;
			double r5 = 2.093887211E-07d;
			double S1 = -0.01562499995d;
			double s2 = 0.0001430488765d;
			double s3 = -6.91114765E-06d;
			double s4 = 7.621095161E-07d;
			double s5 = -9.349451520E-08d;
			double p1 = -2957821389.0d;
			double p2 = 7062834065.0d;
			double p3 = -512359803.6d;
			double p4 = 10879881.29d;
			double p5 = -86327.92757d;
			double p6 = 228.4622733d;
			double Q1 = 40076544269.0d;
			double q2 = 745249964.8d;
			double q3 = 7189466.438d;
			double q4 = 47447.2647d;
			double q5 = 226.1030244d;
			double q6 = 1.0d;
			double XX;
			double Z;
			double y;
			double P;
			double Q;

			if (X < 8d)
			{
				y = Math.Pow(X, 2.0d);
				P = p1 + p2 * y + p3 * Math.Pow(y, 2.0d) + p4 * Math.Pow(y, 3.0d) + p5 * Math.Pow(y, 4.0d) + p6 * Math.Pow(y, 5.0d);
				Q = Q1 + q2 * y + q3 * Math.Pow(y, 2.0d) + q4 * Math.Pow(y, 3.0d) + q5 * Math.Pow(y, 4.0d) + q6 * Math.Pow(y, 5.0d);
				a = P / Q + 0.636619772d * bessj0(ref X) * Math.Log(X);
			}
			else
			{
				Z = 8.0d / X;
				y = Math.Pow(Z, 2.0d);
				XX = X - 0.785398164d;
				double A = R1 + r2 * y + r3 * Math.Pow(y, 2.0d) + r4 * Math.Pow(y, 3.0d) + r5 * Math.Pow(y, 4.0d);
				double S = S1 + s2 * y + s3 * Math.Pow(y, 2.0d) + s4 * Math.Pow(y, 3.0d) + s5 * Math.Pow(y, 4.0d);
				a = Math.Sqrt(0.636619772d / X) * (Math.Sin(XX) * A + Z * Math.Cos(XX) * S);
			}

			returnValue = a;

			return returnValue;

		}


		/// <summary>
		/// Y_1(x) for x &gt; 0: below 8, x times a rational function plus a term in J_1(x) ln x -
		/// 1/x; above, the asymptotic form with bessj1's correction polynomials.
		/// </summary>
		public static double bessy1(ref double X)
		{
			double returnValue;
			double a;
			double R1 = 1.0d;
			double r2 = 0.00183105d;
			double r3 = -3.516396496E-05d;
			double r4 = 2.457520174E-06d;
			double r5 = -2.403370190E-07d;
			double S1 = 0.04687499995d;
			double s2 = -0.0002002690873d;
			double s3 = 8.449199096E-06d;
			double s4 = -8.822898700E-07d;
			double s5 = 1.057874120E-07d;
			double p1 = -4900604943000.0d;
			double p2 = 1275274390000.0d;
			double p3 = -51534381390.0d;
			double p4 = 734926455.1d;
			double p5 = -4237922.726d;
			double p6 = 8511.937935d;
			double Q1 = 24995805700000.0d;
			double q2 = 424441966400.0d;
			double q3 = 3733650367.0d;
			double q4 = 22459040.02d;
			double q5 = 102042.605d;
			double q6 = 354.9632885d;
			double q7 = 1.0d;
			double XX, Z, y, P, Q;

			if (X < 8d)
			{
				y = Math.Pow(X, 2.0d);
				P = p1 + p2 * y + p3 * Math.Pow(y, 2.0d) + p4 * Math.Pow(y, 3.0d) + p5 * Math.Pow(y, 4.0d) + p6 * Math.Pow(y, 5.0d);
				Q = Q1 + q2 * y + q3 * Math.Pow(y, 2.0d) + q4 * Math.Pow(y, 3.0d) + q5 * Math.Pow(y, 4.0d) + q6 * Math.Pow(y, 5.0d) + q7 * Math.Pow(y, 6.0d);
				a = X * P / Q + 0.636619772d * (bessj1(ref X) * Math.Log(X) - 1.0d / X);
			}
			else
			{
				Z = 8.0d / X;
				y = Math.Pow(Z, 2.0d);
				XX = X - 2.356194491d;
				double A = R1 + r2 * y + r3 * Math.Pow(y, 2.0d) + r4 * Math.Pow(y, 3.0d) + r5 * Math.Pow(y, 4.0d);
				double S = S1 + s2 * y + s3 * Math.Pow(y, 2.0d) + s4 * Math.Pow(y, 3.0d) + s5 * Math.Pow(y, 4.0d);
				a = Math.Sqrt(0.636619772d / X) * (Math.Sin(XX) * A + Z * Math.Cos(XX) * S);
			}

			returnValue = a;

			return returnValue;

		}

		/// <summary>
		/// Builds the branch map for a postfix token list that uses the markers "if", "endtrue" and
		/// "endif". arr is a stack of open ifs and brr a stack of pending endtrues, each 101 slots,
		/// so nesting deeper than 100 runs past them. Example tokens 1 if, 2 a, 3 endtrue, 4 b, 5
		/// endif give IfTable[1] = (JumpTrue 2, JumpFalse 4) and IfTable[3].JumpTrue = 5.
		/// </summary>
		public static void CreateIfJumpTable(ref JumpTableType[] IfTable, ref PostArrayType[] Stack)
		{

			//' Determine how many nested if's there are.
			//' Create a jump array map that describes how to finish
			//' each opened if.

			short end0;

			short ssi;
			short N;
			short ifCount;
			var brr = new short[100 + 1];
			var arr = new short[100 + 1];
			N = 0;
			ssi = 0;
			ifCount = 0;

			// One slot per Stack position; positions that are neither an if nor an endtrue keep
			// zeros.
			IfTable = new JumpTableType[Information.UBound(Stack, 1) + 1];
			var loopTo1 = Information.UBound(Stack, 1);
			for (end0 = 1; end0 <= loopTo1; end0++)
			{
				string argstrExp = Stack[end0].StringExpression;
				switch (argstrExp)
				{
					// An if continues at the next token when true; its position is pushed until
					// its endtrue arrives.
					case "if":
						{
							// New if condition.
							ifCount = checked((short)(ifCount + 1));
							IfTable[end0].JumpTrue = checked((short)(end0 + 1));
							ssi = checked((short)(ssi + 1));
							arr[ssi] = end0;
							break;
						}
					// endtrue closes the innermost open if, whose false branch then starts just
					// after the endtrue; the endtrue itself waits on brr for its endif.
					case "endtrue":
						{
							// Special internal command to jump over if condition.
							IfTable[arr[ssi]].JumpFalse = checked((short)(end0 + 1));
							ssi = checked((short)(ssi - 1));
							N = checked((short)(N + 1));
							brr[N] = end0;
							break;
						}
					// The most recent endtrue jumps to this endif, so finishing the true branch
					// skips the false branch.
					case "endif":
						{
							// Finish off if table element.
							IfTable[brr[N]].JumpTrue = end0;
							N = checked((short)(N - 1));
							break;
						}
				}
			}

			//' No if's, release memory.
			if (ifCount == 0)
			{
				IfTable = null;
			}

		}

		/// <summary>
		/// Rewrites a string in the invariant form ("." decimal, "," list) into the user's
		/// separators and drops user thousand separators. With decimal ",", list ";" and thousand
		/// ".", "f(1.5,2)" becomes "f(1,5;2)". The guard reads (all three separators are the
		/// invariant ones) or (input null or empty), since &amp; binds tighter than |; such input
		/// is returned as is, null included. If GetLocaleInformation has not run, the separators
		/// are null and "." and "," vanish.
		/// </summary>
		public static string StringToUserLocale(ref string StringToConvert)
		{
			string returnLocale;
			int C;

			// Convert string to user locale
			string outStr = "";
			string bchar;
			string s;


			// If source code is American (factory default), nothing to do.
			// If string is "" nothing to do, just return.
			if (gstrDecimalSep == "." & gstrListSep == "," & gstrThousandSep == "," | string.IsNullOrEmpty(StringToConvert))
			{
				outStr = StringToConvert;
			}
			else
			{
				s = StringToConvert;

				var loopTo = Strings.Len(s);
				for (C = 1; C <= loopTo; C++)
				{
					bchar = Strings.Mid(s, C, 1);
					switch (bchar)
					{
						// "." is matched before the thousand-separator test, so a user thousand
						// separator of "." never removes a decimal point here.
						case ".":
							{
								// The decimal point needs to be converted to locale
								outStr = outStr + gstrDecimalSep;
								break;
							}
						case ",":
							{
								outStr = outStr + gstrListSep;
								break;
							}
						default:
							{
								if (bchar == gstrThousandSep)
								{
									// Char is thousand separator in user locale, we don't want any remaining thousands seps
								}
								else
								{
									outStr = outStr + bchar;
								}

								break;
							}
					}
				} // C
			}

			returnLocale = outStr;

			return returnLocale;
		}

		/// <summary>
		/// Inverse of StringToUserLocale: the user's decimal separator becomes ".", the list
		/// separator ",", and user thousand separators are removed. With the separators above,
		/// "f(1,5;2)" returns to "f(1.5,2)". The decimal case is tested first, so if both
		/// separators are the same character every occurrence becomes ".".
		/// </summary>
		public static string StringToDefaultLocale(ref string StringToConvert)
		{
			string returnString;
			int C;

			// Convert string to default locale
			string outStr = "";
			string bchar;
			string s;


			if (gstrDecimalSep == "." & gstrListSep == "," & gstrThousandSep == "," | string.IsNullOrEmpty(StringToConvert))
			{
				// If source code is American (factory default), nothing to do.
				// If string is "" nothing to do, just return.
				outStr = StringToConvert;
			}
			else
			{
				s = StringToConvert;

				var loopTo = Strings.Len(s);
				for (C = 1; C <= loopTo; C++)
				{
					bchar = Strings.Mid(s, C, 1);
					switch (bchar)
					{
						case var @case when @case == gstrDecimalSep:
							{

								// The locale decimal point is converted back to "."
								outStr = outStr + ".";
								break;
							}

						case var case1 when case1 == gstrListSep:
							{

								outStr = outStr + ",";
								break;
							}

						default:
							{
								if (bchar == gstrThousandSep)
								{
									// Char is thousand separator in user locale, we don't want any remaining thousands seps
								}
								else
								{
									outStr = outStr + bchar;
								}

								break;
							}
					}
				} // C
			}

			returnString = outStr;

			return returnString;
		}

		/// <summary>
		/// Case-insensitive test of whether a token is one of the fixed built-in function names of
		/// the expression language; "if" is included, the token CreateIfJumpTable keys on.
		/// </summary>
		public static bool IsFunction(ref string token)
		{
			bool returnValue;
			string tk = Strings.LCase(token);

			switch (tk)
			{
				case "abs":
				case "exp":
				case "fix":
				case "int":
				case "fract":
				case "log":
				case "ln":
				case "log10":
				case "rnd":
				case "sgn":
				case "sqr":
				case "cos":
				case "sin":
				case "tan":
				case "arcsin":
				case "arccos":
				case "arctan":
				case "sec":
				case "cosec":
				case "cotan":
				case "arcsec":
				case "arccosec":
				case "arccotan":
				case "hsin":
				case "hcos":
				case "htan":
				case "hsec":
				case "hcosec":
				case "hcotan":
				case "harcsin":
				case "harccos":
				case "harctan":
				case "harcsec":
				case "harccosec":
				case "harccotan":
				case "if":
				case "rtod":
				case "dtor":
				case "erf":
				case "erfc":
				case "fact":
				case "factln":
				case "gamma":
				case "gammaln":
				case "psi":
				case "igamma":
				case "igammac":
				case "beta":
				case "legendre":
				case "binomial":
				case "ibeta":
				case "poisson":
				case "fdist":
				case "student":
				case "chi2":
				case "chi2c":
				case "j0":
				case "y0":
				case "j1":
				case "y1":
				case "yn":
				case "jn":
				case "i0":
				case "k0":
				case "i1":
				case "k1":
				case "kn":
				case "in":
				case "jnu":
				case "ynu":
				case "djnu":
				case "dynu":
				case "inu":
				case "knu":
				case "dinu":
				case "dknu":
				case "airya":
				case "airyb":
				case "dairya":
				case "dairyb":
				case "sphjn":
				case "sphyn":
				case "dsphjn":
				case "dsphyn":
				case "floor":
				case "ceil":
				case "max":
				case "min":
				case "mag":
					{
						returnValue = true;
						break;
					}

				default:
					{
						returnValue = false;
						break;
					}
			}

			return returnValue;
		}

		/// <summary>
		/// True only for f1 through f9 in any case; "f0" and "f10" give false.
		/// </summary>
		public static bool IsSubFunction(ref string token)
		{
			bool returnValue;
			string tk = Strings.LCase(token);

			switch (tk)
			{
				case "f1":
				case "f2":
				case "f3":
				case "f4":
				case "f5":
				case "f6":
				case "f7":
				case "f8":
				case "f9":
					{
						returnValue = true;
						break;
					}

				default:
					{
						returnValue = false;
						break;
					}
			}

			return returnValue;
		}

		/// <summary>
		/// Singular value decomposition a = U diag(w) V^T of an M-by-n matrix (1-based): on return
		/// a holds U, w the n singular values (non-negative, unsorted) and v the n-by-n V.
		/// Householder reflections reduce a to bidiagonal form with the superdiagonal in rv1, the
		/// reflections are accumulated into V and U, and shifted QR sweeps then drive the
		/// superdiagonal to zero from the last column back. A value still unsettled after 29 sweeps
		/// raises error 100.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void svdcmp(ref double[,] a, ref int M, ref short n, ref int mp, ref short np, ref double[] w, ref double[,] v)
		{
			int i, its, j, jj, k;
			int l = 0;
			int nm = 0;
			double anorm, c, f, g, h, s, scale, x, y, z, temp;
			bool flag;

			var rv1 = new double[n + 1];
			g = 0.0d;
			scale = 0.0d;
			// anorm becomes the largest |w[i]| + |rv1[i]|; a quantity counts as negligible when
			// adding it to anorm leaves anorm unchanged in double arithmetic.
			anorm = 0.0d;

			// Householder reduction to bidiagonal form
			for (i = 1; i <= n; i++)
			{
				l = i + 1;
				rv1[i] = scale * g;
				g = 0.0d;
				s = 0.0d;
				scale = 0.0d;
				// Column step: a reflection zeroes a[i+1..M, i]. Dividing by scale first keeps
				// every entry's magnitude at most 1 before squaring, and g takes the sign opposite
				// to f so f - g adds magnitudes instead of cancelling.
				if (i <= M)
				{
					for (k = i; k <= M; k++)
					{
						scale = scale + Math.Abs(a[k, i]);
					} // k
					if (scale != 0.0d)
					{
						for (k = i; k <= M; k++)
						{
							a[k, i] = a[k, i] / scale;
							s = s + a[k, i] * a[k, i];
						} // k
						f = a[i, i];
						temp = Math.Sqrt(s);
						g = -sign(ref temp, ref f);
						h = f * g - s;
						a[i, i] = f - g;
						for (j = l; j <= n; j++)
						{
							s = 0.0d;
							for (k = i; k <= M; k++)
							{
								s = s + a[k, i] * a[k, j];
							} // k
							f = s / h;
							for (k = i; k <= M; k++)
							{
								a[k, j] = a[k, j] + f * a[k, i];
							} // k
						} // j

						for (k = i; k <= M; k++)
						{
							a[k, i] = scale * a[k, i];
						} // k
					} // scale
				} // i <= M
				w[i] = scale * g;

				g = 0.0d;
				s = 0.0d;
				scale = 0.0d;
				// Row step: a reflection zeroes a[i, i+2..n], its vector kept in rv1 for the
				// update of the rows below.
				if (i <= M & i != n)
				{
					for (k = l; k <= n; k++)
					{
						scale = scale + Math.Abs(a[i, k]);
					} // k
					if (scale != 0.0d)
					{
						for (k = l; k <= n; k++)
						{
							a[i, k] = a[i, k] / scale;
							s = s + a[i, k] * a[i, k];
						} // k
						f = a[i, l];
						temp = Math.Sqrt(s);
						g = -sign(ref temp, ref f);
						h = f * g - s;
						a[i, l] = f - g;
						for (k = l; k <= n; k++)
						{
							rv1[k] = a[i, k] / h;
						} // k

						for (j = l; j <= M; j++)
						{
							s = 0.0d;
							for (k = l; k <= n; k++)
							{
								s = s + a[j, k] * a[i, k];
							} // k

							for (k = l; k <= n; k++)
							{
								a[j, k] = a[j, k] + s * rv1[k];
							} // k
						} // j

						for (k = l; k <= n; k++)
						{
							a[i, k] = scale * a[i, k];
						} // k
					} // scale
				} // i
				y = Math.Abs(w[i]) + Math.Abs(rv1[i]);
				if (y > anorm)
				{
					anorm = y;
				} // anorm

			} // next i

			// Accumulation of right-hand transformations
			for (i = n; i >= 1; i--)
			{
				// V is built from the bottom right: each row reflector saved in a[i, l..n] is
				// applied to the columns already formed, then row and column i are cleared and
				// v[i, i] set to 1; g carries rv1[i] into the next, smaller i.
				if (i < n)
				{
					if (g != 0.0d)
					{
						for (j = l; j <= n; j++)
						{
							v[j, i] = a[i, j] / a[i, l] / g;
						} // j

						for (j = l; j <= n; j++)
						{
							s = 0.0d;
							for (k = l; k <= n; k++)
							{
								s = s + a[i, k] * v[k, j];
							} // k
							for (k = l; k <= n; k++)
							{
								v[k, j] = v[k, j] + s * v[k, i];
							} // k
						} // j
					} // g
					for (j = l; j <= n; j++)
					{
						v[i, j] = 0.0d;
						v[j, i] = 0.0d;
					} // j
				} // i
				v[i, i] = 1.0d;
				g = rv1[i];
				l = i;
			} // next i

			// Accumulation of left-hand transformations
			for (i = Math.Min(M, (int)n); i >= 1; i--)
			{
				// U is formed in place of a from the last usable column back; a zero singular
				// value zeroes its column before the unit diagonal is added.
				l = i + 1;
				g = w[i];
				for (j = l; j <= n; j++)
				{
					a[i, j] = 0.0d;
				} // j
				if (g != 0.0d)
				{
					g = 1.0d / g;
					for (j = l; j <= n; j++)
					{
						s = 0.0d;
						for (k = l; k <= M; k++)
						{
							s = s + a[k, i] * a[k, j];
						} // k
						f = s / a[i, i] * g;
						for (k = i; k <= M; k++)
						{
							a[k, j] = a[k, j] + f * a[k, i];
						} // k
					} // j
					for (j = i; j <= M; j++)
					{
						a[j, i] = a[j, i] * g;
					} // j
				} // g
				else
				{
					for (j = i; j <= M; j++)
					{
						a[j, i] = 0.0d;
					} // j
				}

				a[i, i] = a[i, i] + 1.0d;
			} // next i

			// Diagonalization of the bidiagonal form
			for (k = n; k >= 1; k--)
			{
				// iterate for singular value
				its = 1;
				do
				{
					flag = true;
					// Scans down from k for a split: a negligible rv1[l] means block l..k already
					// stands alone (flag false); a negligible w[l - 1] means rv1[l] must first be
					// cancelled by the rotations below. rv1[1] stays 0, so the scan always stops
					// at l = 1 before w[0] is read.
					for (l = k; l >= 1; l--)
					{
						nm = l - 1;
						if (Math.Abs(rv1[l]) + anorm == anorm)
						{
							flag = false;
							break;
						}
						if (Math.Abs(w[nm]) + anorm == anorm)
						{
							break;
						}
					} // l

					if (flag)
					{
						c = 0.0d;
						s = 1.0d;
						for (i = l; i <= k; i++)
						{
							f = s * rv1[i];
							rv1[i] = c * rv1[i];
							if (Math.Abs(f) + anorm == anorm)
							{
								break;
							}

							g = w[i];
							h = pythag(ref f, ref g);
							w[i] = h;
							h = 1.0d / h;
							c = g * h;
							s = -(f * h);
							for (j = 1; j <= M; j++)
							{
								y = a[j, nm];
								z = a[j, i];
								a[j, nm] = y * c + z * s;
								a[j, i] = -(y * s) + z * c;
							} // j
						} // i
					}

					// When l reaches k, w[k] has converged; a negative value is made positive by
					// flipping column k of V, which keeps a = U diag(w) V^T.
					z = w[k];
					if (l == k)
					{
						if (z < 0.0d)
						{
							w[k] = -z;
							for (j = 1; j <= n; j++)
							{
								v[j, k] = -v[j, k];
							} // j
						}
						break;
					}
					if (its == 30)
					{
						Information.Err().Raise(100, null, null, null, null);
					}
					// The shift comes from the bottom 2-by-2 block; f becomes the first input of
					// an implicit QR sweep over l..k.
					x = w[l];
					nm = k - 1;
					y = w[nm];
					g = rv1[nm];
					h = rv1[k];
					f = ((y - z) * (y + z) + (g - h) * (g + h)) / (2.0d * h * y);
					temp = 1.0d;
					g = pythag(ref f, ref temp);
					f = ((x - z) * (x + z) + h * ((y / (f + sign(ref g, ref f))) - h)) / x;

					c = 1.0d;
					s = 1.0d;
					// Chases the bulge down the bidiagonal with paired Givens rotations, one on
					// columns j and j+1 of V and one on the same columns of U in a, their cosine
					// and sine formed through pythag.
					for (j = l; j <= nm; j++)
					{
						i = j + 1;
						g = rv1[i];
						y = w[i];
						h = s * g;
						g = c * g;
						z = pythag(ref f, ref h);
						rv1[j] = z;
						c = f / z;
						s = h / z;
						f = x * c + g * s;
						g = -(x * s) + g * c;
						h = y * s;
						y = y * c;

						for (jj = 1; jj <= n; jj++)
						{
							x = v[jj, j];
							z = v[jj, i];
							v[jj, j] = x * c + z * s;
							v[jj, i] = -(x * s) + z * c;
						} // jj

						z = pythag(ref f, ref h);
						w[j] = z;
						// z = 0 keeps the previous c and s rather than dividing by zero.
						if (z != 0.0d)
						{
							z = 1.0d / z;
							c = f * z;
							s = h * z;
						} // z
						f = c * g + s * y;
						x = -(s * g) + c * y;

						for (jj = 1; jj <= M; jj++)
						{
							y = a[jj, j];
							z = a[jj, i];
							a[jj, j] = y * c + z * s;
							a[jj, i] = -(y * s) + z * c;
						} // jj
					} // j
					rv1[l] = 0.0d;
					rv1[k] = f;
					w[k] = x;

					its = its + 1;
				}
				while (its <= 30);
			} // k

		}

		/// <summary>
		/// Solves a x = b from svdcmp's output as x = V diag(1/w) U^T b over 1-based arrays. A w[j]
		/// that is exactly 0 contributes nothing, so zeroing small singular values beforehand
		/// yields the minimum-norm least-squares solution.
		/// </summary>
		public static void svbksb(ref double[,] u, ref double[] w, ref double[,] v, ref int M, ref short n, ref int mp, ref short np, ref double[] b, ref double[] X)
		{
			int jj;
			int j;
			int i;
			double s;
			var tmp = new double[n + 1];

			for (j = 1; j <= n; j++)
			{
				s = 0.0d;
				if (w[j] != 0.0d)
				{
					for (i = 1; i <= M; i++)
					{
						s = s + u[i, j] * b[i];
					} // i
					s = s / w[j];
				} // w
				tmp[j] = s;
			} // j

			for (j = 1; j <= n; j++)
			{
				s = 0.0d;
				for (jj = 1; jj <= n; jj++)
				{
					s = s + v[j, jj] * tmp[jj];
				} // jj
				X[j] = s;
			} // j

		}

		/// <summary>
		/// Collapses runs of equal adjacent values in a 0-based array into one copy, returning the
		/// new array and setting n to its length: 1, 1, 2, 2, 2, 3 gives 1, 2, 3 and n = 3. The
		/// scan covers the whole array by UBound, not n; n only gates the work, and n &lt;= 0
		/// returns null. Equal values that are not adjacent are both kept.
		/// </summary>
		public static double[] CompressArray(ref double[] ArrayIn, ref int n)
		{
			double[] returnValue = default;

			double[] temp;

			int I;
			int J;

			if (n > 0)
			{
				temp = new double[1];
				temp[0] = ArrayIn[0];
				J = 0;
				var loopTo = Information.UBound(ArrayIn, 1);
				for (I = 1; I <= loopTo; I++)
				{
					if (ArrayIn[I - 1] != ArrayIn[I])
					{
						J = checked(J + 1);
						// temp grows by one element for each new value, with a full copy each
						// time.
						temp = (double[])Utils.CopyArray(temp, new double[J + 1]);
						temp[J] = ArrayIn[I];
					}
				} // I
				n = checked(J + 1);
				returnValue = temp;
			}

			return returnValue;
		}


		/// <summary>
		/// Opens FilePath and reads one line with LineInput. FileLine keeps that text only when it
		/// contains an LF character; otherwise, and on any error, it is set to empty. The file is
		/// closed on both paths.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void GetFileLine(string FilePath, ref string FileLine)
		{
			int ChNum = 0;
			string vbLfString;

			try
			{
				vbLfString = Constants.vbLf;

				ChNum = FileSystem.FreeFile();
				FileSystem.FileOpen(ChNum, FilePath, OpenMode.Input);

				FileLine = FileSystem.LineInput(ChNum);
				if (Strings.InStr(1, FileLine, vbLfString, CompareMethod.Binary) == 0)
				{
					FileLine = "";

				}

				FileSystem.FileClose(ChNum);
			}
			catch (Exception)
			{
				FileSystem.FileClose(ChNum);
				FileLine = "";
			}
		}



		/// <summary>
		/// Drops adjacent repeats from the 1-based ArrayIn[1..n] and returns the count kept,
		/// replacing ArrayIn with a new array of count + 1 slots: 2, 2, 5, 5, 5, 7 becomes 2, 5, 7
		/// and returns 3. For n = 1 the array is left untouched and 1 is returned.
		/// </summary>
		public static int RemoveDuplicates(ref double[] ArrayIn, ref int n)
		{
			int returnValue;

			if (n == 1)
			{
				returnValue = 1;
			}
			else
			{
				double[] temp = new double[n + 1];
				temp[1] = ArrayIn[1];

				int i = 1;
				int j;

				var loopTo38 = n;
				for (j = 2; j <= loopTo38; j++)
				{
					if (ArrayIn[j] != temp[i])
					{
						i += 1;
						temp[i] = ArrayIn[j];
					}
				} // j
				temp = (double[])Utils.CopyArray(temp, new double[i + 1]);
				ArrayIn = temp;
				returnValue = i;
			} // n


			return returnValue;
		}


		/// <summary>
		/// Angle of the point (realnum, imagnum), realnum being the horizontal coordinate, in (-PI,
		/// PI], from Math.Atan plus quadrant corrections. Example (-1, 1): atan(-1) = -PI/4, plus
		/// PI gives 3PI/4; (-1, 0) gives PI, and (0, 0) gives 0. A NaN argument makes Math.Sign
		/// throw ArithmeticException.
		/// </summary>
		public static double atan2(ref double realnum, ref double imagnum)
		{
			double result;
			double value = default;
			short vbSignReal = checked((short)Math.Sign(realnum));
			short vbSignImag = checked((short)Math.Sign(imagnum));
			switch (vbSignReal)
			{
				case -1:
					{
						switch (vbSignImag)
						{
							case -1:
								{
									value = Math.Atan(imagnum / realnum);
									value = value - PI;
									break;
								}
							case 0:
								{
									value = PI;
									break;
								}
							case 1:
								{
									value = Math.Atan(imagnum / realnum);
									value = value + PI;
									break;
								}
						}
						break;
					}
				case 0:
					{
						switch (vbSignImag)
						{
							case -1:
								{
									value = -PI / 2.0d;
									break;
								}
							case 0:
								{
									value = 0.0d;
									break;
								}
							case 1:
								{
									value = PI / 2.0d;
									break;
								}
						}
						break;
					}
				case 1:
					{
						switch (vbSignImag)
						{
							case -1:
							case 1:
								{
									value = Math.Atan(imagnum / realnum);
									break;
								}
							case 0:
								{
									value = 0.0d;
									break;
								}
						}
						break;
					}
			}
			result = value;

			return result;
		}


		/// <summary>
		/// Per-column results of GetMVStats, indexed from 1; the arrays are null until Initialize
		/// runs, so it must be called first.
		/// </summary>
		public struct MVStatsType
		{
			public double[] XMin;
			public double[] XMax;
			public double[] XMean;
			public double[] XStd;
			public double[] XMed;
			public double[] XAtYMin;
			public double[] XAtYMax;

			public double YMin;
			public double YMax;
			public double YMean;
			public double YStd;
			public double YMed;
			public double[] YAtXMin;
			public double[] YAtXMax;

			/// <summary>
			/// 51 slots per array, so at most 50 X columns fit; wider XData makes GetMVStats hit an
			/// index error and return false.
			/// </summary>
			public void Initialize()
			{
				XMin = new double[50 + 1];
				XMax = new double[50 + 1];
				XMean = new double[50 + 1];
				XStd = new double[50 + 1];
				XMed = new double[50 + 1];
				XAtYMin = new double[50 + 1];
				XAtYMax = new double[50 + 1];
				YAtXMin = new double[50 + 1];
				YAtXMax = new double[50 + 1];
			}
		}



		/// <summary>
		/// One entry per postfix token as filled by CreateIfJumpTable: for an if, JumpTrue is the
		/// next token and JumpFalse the token after its endtrue; for an endtrue, JumpTrue is the
		/// matching endif.
		/// </summary>
		public struct JumpTableType
		{
			public short JumpTrue;
			public short JumpFalse;
		}

		/// <summary>
		/// One token of an expression in postfix order; CreateIfJumpTable reads only
		/// StringExpression.
		/// </summary>
		public struct PostArrayType
		{
			public short OperationType;
			public string StringExpression;  // Parsed string expression
			public short Index;             // Index of array element.
			public short Operation;         // Operation code of array element.
			public double NumericExpression;    // Numeric expression of parsed number string.
		}



		/// <summary>
		/// Scalar results of GetSVStats for one X column and Y; XAtY* and YAtX* hold the partner
		/// value at the first occurrence of each extreme.
		/// </summary>
		public struct SVStatsType
		{
			public double XMin;
			public double XMax;
			public double XMean;
			public double XStd;
			public double XMed;
			public double XAtYMin;
			public double XAtYMax;

			public double YMin;
			public double YMax;
			public double YMean;
			public double YStd;
			public double YMed;
			public double YAtXMin;
			public double YAtXMax;
		}

	}
}
