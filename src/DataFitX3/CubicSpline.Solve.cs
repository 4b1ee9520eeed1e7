/*
 * Fits a cubic spline to an observed data collection, reloads a saved fit, and provides the
 * bracketing and slope helpers behind the public root and derivative queries. Solve validates the
 * input, sorts an X/Y copy, merges duplicate X values into knots and fits them. It then predicts
 * every sorted observation to fill the read-only result tables. LoadSolution parses the
 * one-value-per-line text that WriteSolution produces, using ReadText, ReadNumber and ReadValues.
 * BracketRoots and DDX read the knot arrays, so they need a solved model; all arrays use indexes
 * 1..n with slot 0 unused.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace DataFitX3
{
	public partial class CubicSpline
	{
		/// <summary>
		/// InitializeModel wipes any previous fit and result series before new data are read, so a
		/// failed fit leaves an unsolved object with no observations. SolutionComplete subscribers
		/// hear the outcome either way.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public void Solve(DataCollection ObservedData)
		{
			bool IsWeighted = default;
			string XSeries = "";
			string YSeries = "";
			string SDSeries = "";
			double[] SortedX;
			double[] SortedY;
			double[] Source = default;

			// Err().Raise throws, so with the shared evaluation flag set nothing below runs.
			if (modCommon.EvaluationOver)
				Information.Err().Raise(modCommon.DFX_ERR_BASE + modCommon.DFX_ERR_EVAL_EXPIRED, "DataFitX", modCommon.DFX_ERR_EVAL_EXPIRED_DESC, modCommon.DFX_ERR_HELP_FILE, modCommon.DFX_HELP_CONTEXT_OFFSET + modCommon.DFX_ERR_EVAL_EXPIRED);

			InitializeModel();
			mstrErrorString = "";
			mstrLogString = "Cubic Spline Interpolation" + NL;
			int n = ValidateData(ref ObservedData, ref IsWeighted, ref XSeries, ref YSeries, ref SDSeries);

			// sort a copy of the observations by X, then average the Y values of duplicate X values
			SortedX = new double[n + 1];
			SortedY = new double[n + 1];
			// The same Source buffer receives both series, so each one is copied out with
			// Array.Copy before the next CopyToInternal1DArray call.
			ObservedData[XSeries].CopyToInternal1DArray(ref Source);
			Array.Copy(Source, SortedX, n + 1);
			ObservedData[YSeries].CopyToInternal1DArray(ref Source);
			Array.Copy(Source, SortedY, n + 1);
			// Sorts X ascending and carries each Y along with its X. Splint's interval search
			// depends on ascending knots.
			QuickSort2DBL(ref SortedX, ref SortedY, ref n);
			// The raw sorted observations, duplicates included, feed the residual table; only the
			// averaged knots feed the spline.
			mlngNumObservations = n;
			mdblXData = SortedX;
			mdblYData = SortedY;
			// Duplicate X values collapse here, so mlngNumSplineObservations can be smaller than
			// n.
			AverageValues(ref SortedX, ref SortedY, ref n, ref mdblSplineX, ref mdblSplineY, ref mlngNumSplineObservations);
			mstrLogString = mstrLogString + "Observations: " + Conversions.ToString(n) + ", spline points: " + Conversions.ToString(mlngNumSplineObservations) + NL;

			mdblSplineY2 = new double[mlngNumSplineObservations + 1];
			PerformFit(ref mdblSplineX, ref mdblSplineY, ref mdblSplineY2, ref mlngNumSplineObservations);

			if (mblnIsSolved)
			{
				mdblPredictedY = new double[n + 1];
				mdblResiduals = new double[n + 1];
				for (int I = 1; I <= n; I++)
				{
					// Predictions are made at every original X, so duplicate X values share one
					// prediction and get different residuals.
					Splint(mdblXData[I], ref mdblPredictedY[I]);
					mdblResiduals[I] = mdblYData[I] - mdblPredictedY[I];
				}
				FillResultTables();
			}
			else
				mlngNumObservations = 0;

			SolutionCompleteEvent?.Invoke(mblnIsSolved);
		}

		/// <summary>
		/// Publishes four columns in a fixed order; WriteDFT7 later reads series 1 and 2 as the X
		/// and Y input. The collection is unlocked only while writing.
		/// </summary>
		private void FillResultTables()
		{
			DataCollection Tables = ResultTables;
			Tables.SetIsReadOnly(false);
			Tables.AddSeriesSafe("X", 0).CopyFromInternal1DArray(ref mdblXData, ref mlngNumObservations);
			Tables.AddSeriesSafe("Y", 0).CopyFromInternal1DArray(ref mdblYData, ref mlngNumObservations);
			Tables.AddSeriesSafe("Predicted Y", 0).CopyFromInternal1DArray(ref mdblPredictedY, ref mlngNumObservations);
			Tables.AddSeriesSafe("Residual", 0).CopyFromInternal1DArray(ref mdblResiduals, ref mlngNumObservations);
			Tables.SetIsReadOnly(true);
		}

		/// <summary>
		/// Every value goes into locals first. InitializeModel and the field assignments run only
		/// after the closing E_DATA marker is seen, so a truncated or malformed file returns false
		/// and leaves the current model untouched.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private bool LoadSolution(ref string FilePath)
		{
			// reads the file WriteSolution writes
			Information.Err().Clear();
			int fnum = 0;
			string Text = "";
			string Tag = "";
			bool WrongObject = false;
			try
			{
				fnum = FileSystem.FreeFile();
				FileSystem.FileOpen(fnum, FilePath, OpenMode.Input, OpenAccess.Default, OpenShare.Default, -1);
				// one value a line, as Write# wrote them (strings quoted, numbers with a period)
				Text = ReadText(fnum);
				if (Text != "B_HEADER")
					return CloseFile(fnum);
				ReadText(fnum);
				Text = ReadText(fnum);
				// Sets WrongObject so the finally block can raise its specific error after the
				// handle is closed.
				if (Text != "ObjectType=CubicSpline")
				{
					WrongObject = true;
					return CloseFile(fnum);
				}
				// The tag is kept; the two marker lines after it are read past without being
				// compared.
				Tag = ReadText(fnum);
				ReadText(fnum);
				ReadText(fnum);

				int NumObservations = (int)ReadNumber(fnum);
				int NumSplineObservations = (int)ReadNumber(fnum);
				double XMin = ReadNumber(fnum);
				double XMax = ReadNumber(fnum);
				double YMin = ReadNumber(fnum);
				double YMax = ReadNumber(fnum);
				int NumDataSeries = (int)ReadNumber(fnum);
				string[] Names = new string[NumDataSeries + 1];
				double[][] Columns = new double[NumDataSeries + 1][];
				for (int C = 1; C <= NumDataSeries; C++)
				{
					Names[C] = ReadText(fnum);
					Columns[C] = ReadValues(fnum, NumObservations);
				}
				// Each ReadText before a knot block skips its label without checking it.
				ReadText(fnum);
				double[] SplineX = ReadValues(fnum, NumSplineObservations);
				ReadText(fnum);
				double[] SplineY = ReadValues(fnum, NumSplineObservations);
				ReadText(fnum);
				double[] SplineY2 = ReadValues(fnum, NumSplineObservations);
				Text = ReadText(fnum);
				FileSystem.FileClose(fnum);
				if (Text != "E_DATA")
					return false;

				InitializeModel();
				mstrTag = Tag;
				mlngNumObservations = NumObservations;
				mlngNumSplineObservations = NumSplineObservations;
				mdblInputXMin = XMin;
				mdblInputXMax = XMax;
				mdblInputYMin = YMin;
				mdblInputYMax = YMax;
				mdblSplineX = SplineX;
				mdblSplineY = SplineY;
				mdblSplineY2 = SplineY2;
				DataCollection Tables = ResultTables;
				Tables.SetIsReadOnly(false);
				for (int C = 1; C <= NumDataSeries; C++)
					Tables.AddSeriesSafe(Names[C], 0).CopyFromInternal1DArray(ref Columns[C], ref NumObservations);
				Tables.SetIsReadOnly(true);
				mstrLogString = "Solution read from " + FilePath + NL + NL;
				mblnIsSolved = true;
				return true;
			}
			catch (Exception)
			{
				FileSystem.FileClose(fnum);
				return false;
			}
			finally
			{
				// Runs after CloseFile has returned false, so the raised error replaces that
				// return value once the handle is already released.
				if (WrongObject)
					Information.Err().Raise(-2147220949, "DataFitX", "The file contains a solution for the wrong object type", modCommon.DFX_ERR_HELP_FILE, 10043);
			}
		}

		private static bool CloseFile(int fnum)
		{
			FileSystem.FileClose(fnum);
			return false;
		}

		/// <summary>
		/// Trims the line and strips one pair of surrounding double quotes, so a quoted marker
		/// compares equal to its bare text. Number lines pass through unchanged.
		/// </summary>
		private static string ReadText(int fnum)
		{
			string Line = Strings.Trim(FileSystem.LineInput(fnum));
			if (Line.Length >= 2 && Line.StartsWith("\"") && Line.EndsWith("\""))
				Line = Line.Substring(1, Line.Length - 2);
			return Line;
		}

		/// <summary>
		/// An unparsable line throws, and LoadSolution's catch turns that into false.
		/// </summary>
		private static double ReadNumber(int fnum)
		{
			return double.Parse(ReadText(fnum), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
		}

		private static double[] ReadValues(int fnum, int Count)
		{
			double[] Values = new double[Count + 1];
			for (int R = 1; R <= Count; R++)
				Values[R] = ReadNumber(fnum);
			return Values;
		}

		/// <summary>
		/// Tests Intervals + 1 evenly spaced points, e.g. X1 0, X2 10 and Intervals 5 give dx 2 and
		/// points 0,2,4,6,8,10. Brackets are stored from index 1 and their count is returned. Any
		/// failed evaluation returns 0, so the caller ignores the brackets gathered so far.
		/// </summary>
		private int BracketRoots(ref double X1, ref double X2, ref double YVal, ref int Intervals, ref double[] XLeft, ref double[] XRight)
		{
			// split [X1, X2] into Intervals pieces and keep those where the spline crosses YVal
			int Count = 0;
			double dx = (X2 - X1) / Intervals;
			double XLow = X1;
			double FLow = default;
			double FHigh = default;
			XLeft = new double[1];
			XRight = new double[1];
			if (!Evaluate(XLow, ref FLow))
				return 0;
			FLow -= YVal;
			for (int I = 1; I <= Intervals; I++)
			{
				// The last point uses X2 itself, so rounding in I * dx cannot leave the upper end
				// short.
				double XHigh = I == Intervals ? X2 : X1 + I * dx;
				if (!Evaluate(XHigh, ref FHigh))
					return 0;
				FHigh -= YVal;
				// A zero at a right end is counted by the interval it closes. A zero at X1 counts
				// only in the first interval, because every later left end was already tested as a
				// right end.
				if (FLow * FHigh < 0.0 | FHigh == 0.0 | (I == 1 & FLow == 0.0))
				{
					Count += 1;
					Array.Resize(ref XLeft, Count + 1);
					Array.Resize(ref XRight, Count + 1);
					XLeft[Count] = XLow;
					XRight[Count] = XHigh;
				}
				XLow = XHigh;
				FLow = FHigh;
			}
			return Count;
		}

		/// <summary>
		/// Uses the same bisection as Splint to find the knots, then differentiates the
		/// interpolation formula. Returns false on an exception or a non-finite slope, such as with
		/// a zero H.
		/// </summary>
		private bool DDX(ref double X, ref double dz)
		{
			// first derivative of the cubic in the interval holding X
			try
			{
				int Kl = 1;
				int Kh = mlngNumSplineObservations;
				// Narrows the range until Kl and Kh are adjacent with mdblSplineX[Kl] <= X, and X
				// below mdblSplineX[Kh] except at the last knot.
				while (Kh - Kl > 1)
				{
					int K = (Kh + Kl) / 2;
					if (mdblSplineX[K] > X)
						Kh = K;
					else
						Kl = K;
				}
				double H = mdblSplineX[Kh] - mdblSplineX[Kl];
				double A = (mdblSplineX[Kh] - X) / H;
				double B = (X - mdblSplineX[Kl]) / H;
				// Example with knots X 0,1,2, Y 0,1,0 and Y2 0,-3,0: X 1.5 gives Kl 2, Kh 3 and A
				// = B = 0.5, so dz = -1 - (-0.25/6)(-3) + 0 = -1.125.
				dz = (mdblSplineY[Kh] - mdblSplineY[Kl]) / H - (3.0 * A * A - 1.0) / 6.0 * H * mdblSplineY2[Kl] + (3.0 * B * B - 1.0) / 6.0 * H * mdblSplineY2[Kh];
				return !double.IsNaN(dz) && !double.IsInfinity(dz);
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
