/*
 * Holds the spline model's state and its public surface: properties gated on a solved fit, value,
 * slope and root queries, and writers for the solution, log and DataFit-style files. Solve sorts
 * the data, merges duplicate X values and calls PerformFit, whose Spline pass computes the second
 * derivative at each knot. Splint evaluates the piecewise cubic and is reached through Evaluate by
 * PredictValue, the root finders and the integrators. Root finding brackets crossings of YValue on
 * a grid, then refines each bracket by bisection in rtbis. Every query checks mblnIsSolved first
 * and raises through Err().Raise when the model is unsolved or an X lies outside the first..last
 * knot range.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;
namespace DataFitX3
{
	[ProgId("CubicSpline_NET.CubicSpline")]
	public partial class CubicSpline
	{
		/// <summary>
		/// Set only by a successful PerformFit or LoadSolution, and cleared by InitializeModel.
		/// </summary>
		private bool mblnIsSolved;
		/// <summary>
		/// Progress text joined with NL; SaveLog writes it out.
		/// </summary>
		private string mstrLogString;
		/// <summary>
		/// Count of raw observations including duplicate X values, unlike
		/// mlngNumSplineObservations, which counts the distinct knots after averaging.
		/// </summary>
		private int mlngNumObservations;
		private DataCollection mColDataCollection;
		private string mstrTag;
		/// <summary>
		/// Sorted observations, 1-based; they feed predictions, residuals and the result tables.
		/// </summary>
		private double[] mdblXData;
		private double[] mdblYData;
		private double[] mdblPredictedY;
		private double[] mdblResiduals;
		/// <summary>
		/// Knot arrays over 1..mlngNumSplineObservations: distinct ascending X, averaged Y, and the
		/// second derivative at each knot. Splint, DDX and both file writers read them.
		/// </summary>
		private double[] mdblSplineX;
		private double[] mdblSplineY;
		private double[] mdblSplineY2;
		private int mlngNumSplineObservations;
		private string mstrErrorString;
		/// <summary>
		/// Data range recorded by Spline. X comes from the first and last knot and Y from a scan of
		/// all knot values; only the file writers use these four.
		/// </summary>
		private double mdblInputXMin;
		private double mdblInputXMax;
		private double mdblInputYMin;
		private double mdblInputYMax;
		/// <summary>
		/// Set to CR LF in the constructor and appended to log text.
		/// </summary>
		private string NL;
		private const double hFact = 3.684e-06;
		public delegate void SolutionCompleteEventHandler(bool Success);
		/// <summary>
		/// Backing delegate for SolutionComplete; Solve invokes it with the fit result.
		/// </summary>
		private SolutionCompleteEventHandler SolutionCompleteEvent;
		public event SolutionCompleteEventHandler SolutionComplete
		{
			// Synchronized add and remove lock the instance, so concurrent subscribe and
			// unsubscribe calls cannot lose a handler while combining delegates.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				SolutionCompleteEvent = (SolutionCompleteEventHandler) System.Delegate.Combine(SolutionCompleteEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				SolutionCompleteEvent = (SolutionCompleteEventHandler) System.Delegate.Remove(SolutionCompleteEvent, value);
			}
		}
		/// <summary>
		/// Writes the model one value per line, in the exact sequence LoadSolution reads back. The
		/// order is header (version, object type, tag), counts and data range, each result series
		/// as a name followed by its values, the three labelled knot arrays, and finally E_DATA.
		/// Overwrites any existing file and returns false after closing the handle on any failure.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private bool WriteSolution(ref string FilePath)
		{
			Information.Err().Clear();
			int NumDataSeries;
			int fnum = 0;
			try
			{
				fnum = FileSystem.FreeFile();
				FileSystem.FileOpen(fnum, FilePath, OpenMode.Output, OpenAccess.Default, OpenShare.Default, -1);
				FileSystem.WriteLine(fnum, new object[]{"B_HEADER"});
				FileSystem.WriteLine(fnum, "DataFitX:  Version " + Conversions.ToString(DataFitX3.My.MyProject.Application.Info.Version.Major) + "." + Conversions.ToString(DataFitX3.My.MyProject.Application.Info.Version.Minor));
				FileSystem.WriteLine(fnum, new object[]{"ObjectType=CubicSpline"});
				FileSystem.WriteLine(fnum, new object[]{mstrTag});
				FileSystem.WriteLine(fnum, new object[]{"E_HEADER"});
				FileSystem.WriteLine(fnum, new object[]{"B_DATA"});
				FileSystem.WriteLine(fnum, mlngNumObservations);
				FileSystem.WriteLine(fnum, mlngNumSplineObservations);
				FileSystem.WriteLine(fnum, mdblInputXMin);
				FileSystem.WriteLine(fnum, mdblInputXMax);
				FileSystem.WriteLine(fnum, mdblInputYMin);
				FileSystem.WriteLine(fnum, mdblInputYMax);
				NumDataSeries = ResultTables.Count;
				// ExportSeriesToArray yields a 0-based [row, column] grid, while ResultTables is
				// indexed from 1, hence C + 1 for the name.
				double[,] MyData = ResultTables.ExportSeriesToArray();
				FileSystem.WriteLine(fnum, NumDataSeries);
				int I = 0;
				int loopTo = NumDataSeries - 1;
				for (int C = I; C <= loopTo; C++)
				{
					FileSystem.WriteLine(fnum, new object[]{ResultTables[C + 1].Name});
					int J = 0;
					int loopTo1 = mlngNumObservations - 1;
					// Each column contributes exactly mlngNumObservations values, the count
					// LoadSolution reads per series.
					for (int R = J; R <= loopTo1; R++)
						FileSystem.WriteLine(fnum, MyData[R, C]);
				}
				FileSystem.WriteLine(fnum, new object[]{"SplineX"});
				int J1 = 1;
				int loopTo2 = mlngNumSplineObservations;
				for (int R = J1; R <= loopTo2; R++)
					FileSystem.WriteLine(fnum, mdblSplineX[R]);
				FileSystem.WriteLine(fnum, new object[]{"SplineY"});
				int J2 = 1;
				int loopTo3 = mlngNumSplineObservations;
				for (int R = J2; R <= loopTo3; R++)
					FileSystem.WriteLine(fnum, mdblSplineY[R]);
				// The block labelled Derivative holds mdblSplineY2, the second derivatives Splint
				// needs.
				FileSystem.WriteLine(fnum, new object[]{"Derivative"});
				int J3 = 1;
				int loopTo4 = mlngNumSplineObservations;
				for (int R = J3; R <= loopTo4; R++)
					FileSystem.WriteLine(fnum, mdblSplineY2[R]);
				FileSystem.WriteLine(fnum, new object[]{"E_DATA"});
				FileSystem.FileClose(fnum);
				return true;
			}
			catch (Exception)
			{
				FileSystem.FileClose(fnum);
				return false;
			}
		}
		
		/// <summary>
		/// Turns a false return from LoadSolution into a read error. A wrong object type raises its
		/// own error inside LoadSolution instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public void ReadSolution(string FilePath)
		{
			if (!LoadSolution(ref FilePath))
				Information.Err().Raise(-2147220981, "DataFitX", "Error reading from file", modCommon.DFX_ERR_HELP_FILE, 10011);
		}

		/// <summary>
		/// Only a solved model can be saved; otherwise the not-solved error is raised and no file
		/// is opened.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public void SaveSolution(string FilePath)
		{
			if (mblnIsSolved)
			{
				if (!WriteSolution(ref FilePath))
					Information.Err().Raise(-2147220982, "DataFitX", "Error writing to file", modCommon.DFX_ERR_HELP_FILE, 10010);
			}
			else
				Information.Err().Raise(-2147220963, "DataFitX", "The model is not solved, the requested property is not available", modCommon.DFX_ERR_HELP_FILE, 10029);
		}
		
		/// <summary>
		/// Number of cubic pieces, one fewer than the knots: 5 knots give 4 intervals.
		/// </summary>
		public int NumIntervals
		{
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			get
			{
				int result = default;
				if (mblnIsSolved)
					result = mlngNumSplineObservations - 1;
				else
					Information.Err().Raise(-2147220963, "DataFitX", "The model is not solved, the requested property is not available", modCommon.DFX_ERR_HELP_FILE, 10029);
				return result;
			}
		}
		/// <summary>
		/// Created on first use and kept read-only; Solve and LoadSolution unlock it only while
		/// writing series.
		/// </summary>
		public DataCollection ResultTables
		{
			get
			{
				if (mColDataCollection == null)
				{
					mColDataCollection = new DataCollection();
					mColDataCollection.SetIsReadOnly(true);
				}
				return mColDataCollection;
			}
		}
		/// <summary>
		/// Counts all observations, duplicates included, not the knots.
		/// </summary>
		public int NumObservations
		{
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			get
			{
				int result = default;
				if (mblnIsSolved)
					result = mlngNumObservations;
				else
					Information.Err().Raise(-2147220963, "DataFitX", "The model is not solved, the requested property is not available", modCommon.DFX_ERR_HELP_FILE, 10029);
				return result;
			}
		}
		public bool IsSolved
		{
			get
			{
				return mblnIsSolved;
			}
		}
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
		
		/// <summary>
		/// Neville's polynomial interpolation through the n points (xa, ya), evaluated at X into Y,
		/// with dy holding the last correction as an error estimate. The work arrays C and d have
		/// 11 slots, so n must not exceed 10. Two equal xa values make den zero and raise.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private void polint(ref double[] xa, ref double[] ya, ref int n, ref double X, ref double Y, ref double dy)
		{
			double[] C;
			double[] d;
			double den;
			double dif;
			double dift;
			double ho;
			double hp;
			double w;
			int i;
			int m;
			int ns;

			int nmax = 10;
			C = new double[nmax + 1];
			d = new double[nmax + 1];
			ns = 1;
			// ns starts at the point nearest X, whose y value is the first approximation.
			dif = Math.Abs(X - xa[1]);
			int loopTo = n;
			for (i = 1; i <= loopTo; i++)
			{
				dift = Math.Abs(X - xa[i]);
				if (dift < dif)
				{
					ns = i;
					dif = dift;
				}
				C[i] = ya[i];
				d[i] = ya[i];
			}
			Y = ya[ns];
			ns -= 1;
			int loopTo1 = n - 1;
			for (m = 1; m <= loopTo1; m++)
			{
				int loopTo2 = n - m;
				for (i = 1; i <= loopTo2; i++)
				{
					ho = xa[i] - X;
					hp = xa[i + m] - X;
					w = C[i + 1] - d[i];
					den = ho - hp;
					if (den == 0.0)
					{
						Information.Err().Raise(5000, null, null, null, null);
						return;
					}
					den = w / den;
					d[i] = hp * den;
					C[i] = ho * den;
				}
				// Picks the correction path that stays centred on the nearest point: upward
				// through C while ns is in the lower half of the remaining tableau, otherwise
				// downward through d.
				if (2 * ns < n - m)
				{
					dy = C[ns + 1];
				}
				else
				{
					dy = d[ns];
					ns -= 1;
				}
				Y += dy;
			}
		}
		/// <summary>
		/// Romberg integration of the spline from a to b into ss. Each step refines the trapezoid
		/// sum with trapzd, and from the fifth step on the last five sums are extrapolated to zero
		/// step size with polint. It stops once del is at most 1e-6 times the absolute value of ss;
		/// after 20 steps without that, ss keeps the last extrapolation.
		/// </summary>
		private void qromb(ref double a, ref double b, ref double ss)
		{
			int i;
			double del = default;
			double eps = 0.000001;
			double[] h;
			double[] s;
			int j;
			int k;
			int jmax = 20;
			int jmaxp = jmax + 1;
			int km = 5;
			int kp = km - 1;
			h = new double[jmaxp + 1];
			double[] ssa;
			double[] xx;
			ssa = new double[km + 1];
			s = new double[jmaxp + 1];
			xx = new double[km + 1];
			// h tracks the squared relative step. Each refinement halves the step, so h goes 1,
			// 0.25, 0.0625 and so on.
			h[1] = 1.0;
			int loopTo = jmax;
			for (j = 1; j <= loopTo; j++)
			{
				trapzd(ref a, ref b, ref s[j], ref j);
				if (j >= km)
				{
					i = 1;
					int loopTo1 = j - kp;
					for (k = loopTo1; k <= j; k++)
					{
						xx[i] = h[k];
						ssa[i] = s[k];
						i += 1;
					}
					double x0 = 0.0;
					polint(ref xx, ref ssa, ref km, ref x0, ref ss, ref del);
					if (Math.Abs(del) <= eps * Math.Abs(ss))
						return;
				}
				// Seeds the next entry with the current sum, because trapzd refines the value it
				// is given instead of starting over.
				s[j + 1] = s[j];
				h[j + 1] = 0.25 * h[j];
			}
		}
		/// <summary>
		/// Stage n of the extended trapezoid rule. Calls must come in order n = 1, 2, 3 with s
		/// carrying the previous stage. Stage 1 averages the two end values; stage n &gt;= 2 adds
		/// 2^(n-2) new midpoints. Example: n 3 evaluates a + (b-a)/4 and a + 3(b-a)/4, then s
		/// becomes (old s + (b-a)*sum/2)/2. A failed evaluation raises.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private void trapzd(ref double a, ref double b, ref double s, ref int n)
		{
			double x;
			double tnm;
			int j;
			int it;
			double sum = default;
			double fa = default;
			double fb = default;

			if (n == 1)
			{
				// The single & evaluates both ends even when the first evaluation fails.
				if (Evaluate(a, ref fa) & Evaluate(b, ref fb))
					s = 0.5 * (b - a) * (fa + fb);
				else
					Information.Err().Raise(5000, null, null, null, null);
			}
			else
			{
				it = (int)Math.Round(Math.Pow(2.0, n - 2));
				tnm = it;
				x = (b - a) / tnm;
				double del = x;
				double x1 = a + 0.5 * x;
				sum = 0.0;
				int loopTo = it;
				for (j = 1; j <= loopTo; j++)
				{
					if (Evaluate(x1, ref fa))
						sum += fa;
					else
						Information.Err().Raise(5000, null, null, null, null);
					x1 += del;
				}
				s = 0.5 * (s + (b - a) * sum / tnm);
			}
		}
		
		/// <summary>
		/// Returns the X values where the spline equals YValue within the bounds, or null when none
		/// are found. Both bounds must lie within the knot range and may be given in either order.
		/// NumIntervals sets how many grid pieces are used for bracketing and must be at least 3;
		/// more pieces give roots lying close together a better chance of separate brackets.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public double[] CalculateRoots(double YValue, double XLowerBound, double XUpperBound, int NumIntervals = 100)
		{
			double[] result = default;
			int ErrIntervals = default;
			int RootCount = default;
			double[] MyArray;
			if (mblnIsSolved)
			{
				// The non-short-circuit | tests both conditions; a bound exactly at the first or
				// last knot passes.
				if (XLowerBound > mdblSplineX[mlngNumSplineObservations] | XLowerBound < mdblSplineX[1])
					Information.Err().Raise(-2147220953, "DataFitX", "X value is out of range of fitted spline", modCommon.DFX_ERR_HELP_FILE, 10039);
				if (XUpperBound > mdblSplineX[mlngNumSplineObservations] | XUpperBound < mdblSplineX[1])
					Information.Err().Raise(-2147220953, "DataFitX", "X value is out of range of fitted spline", modCommon.DFX_ERR_HELP_FILE, 10039);
				if (NumIntervals < 3)
					Information.Err().Raise(-2147220964, "DataFitX", "Invalid argument", modCommon.DFX_ERR_HELP_FILE, 10028);
				else
					ErrIntervals = NumIntervals;
				MyArray = GetRoots(ref XLowerBound, ref XUpperBound, ref ErrIntervals, ref YValue, ref RootCount);
				if (RootCount > 0)
					result = MyArray;
			}
			else
				Information.Err().Raise(-2147220963, "DataFitX", "The model is not solved, the requested property is not available", modCommon.DFX_ERR_HELP_FILE, 10029);

			return result;
		}
		/// <summary>
		/// Orders the bounds, brackets crossings with BracketRoots, then resolves each bracket. An
		/// end that hits YVal exactly is taken as the root; otherwise rtbis bisects down to
		/// tolerance T. Roots are gathered in Temp from index 0, and the returned array comes from
		/// modCommon.CompressArray; with no brackets the result is null. X1 and X2 are passed by
		/// reference, so the swap also reorders the caller's variables.
		/// </summary>
		private double[] GetRoots(ref double X1, ref double X2, ref int Intervals, ref double YVal, ref int RootCount)
		{
			short lngCounter = 0;
			double[] Result = default;
			int I;
			double X = default;
			bool Found;
			double[] Temp = default;
			double tmpRes;

			// ensure X1 is always less than X2
			if (X2 < X1)
			{
				tmpRes = X1;
				X1 = X2;
				X2 = tmpRes;
			}
			// Starts at -1 so the first root lands in slot 0.
			lngCounter = -1;
			double T;
			double[] XLeft = default, XRight = default;
			RootCount = BracketRoots(ref X1, ref X2, ref YVal, ref Intervals, ref XLeft, ref XRight); // calculate rough bounds of roots
			if (RootCount == 0)
			{
			}
			else
			{
				// Absolute tolerance scaled to the size of the bounds, e.g. X1 2 and X2 8 give 5 *
				// 1e-16 = 5e-16.
				T = (Math.Abs(X1) + Math.Abs(X2)) / 2.0 * 1e-16;
				int loopTo = RootCount;
				for (I = 1; I <= loopTo; I++) // with brackets calculate roots
				{
					Found = false;

					// perform check to see if bracket values are the root we are looking for
					if (Evaluate(XLeft[I], ref X) && X == YVal)
					{
						Found = true;
						lngCounter = (short)(lngCounter + 1);
						Temp = (double[])Utils.CopyArray(Temp, new double[lngCounter + 1]);
						Temp[lngCounter] = XLeft[I];
					}
					if (Evaluate(XRight[I], ref X) && X == YVal)
					{
						Found = true;
						lngCounter = (short)(lngCounter + 1);
						Temp = (double[])Utils.CopyArray(Temp, new double[lngCounter + 1]);
						Temp[lngCounter] = XRight[I];
					}

					// if boundary values are not the root we get interested in bisect
					if (!Found)
					{
						if (rtbis(ref XLeft[I], ref XRight[I], ref X, ref YVal, ref T)) // found root!
						{
							lngCounter = (short)(lngCounter + 1);
							Temp = (double[])Utils.CopyArray(Temp, new double[lngCounter + 1]);
							Temp[lngCounter] = X;
						}
					}
				}
				Result = modCommon.CompressArray(ref Temp, ref RootCount);
			}
			return Result;
		}
		
		/// <summary>
		/// Bisection on one bracket. Result starts at the end whose value is below YVal, and dx
		/// points toward the other end and halves every step. A midpoint at or below YVal becomes
		/// the new Result. Example: bracket [2, 4] with f(2) below YVal starts at 2 with dx 2; the
		/// first midpoint is 3, the next 3.5 or 2.5. Returns true once the absolute value of dx
		/// drops below xacc or a midpoint hits YVal exactly; 100 halvings without that, or a failed
		/// evaluation, return false.
		/// </summary>
		private bool rtbis(ref double X1, ref double X2, ref double Result, ref double YVal, ref double xacc)
		{
			double C;
			double L = default;
			double D = default;
			double dx;
			short I;

			if (!Evaluate(X2, ref D))
				return false;
			if (!Evaluate(X1, ref L))
				return false;

			if (L < YVal)
			{
				Result = X1;
				dx = X2 - X1;
			}
			else
			{
				Result = X2;
				dx = X1 - X2;
			}

			short loopTo = 100;
			for (I = 1; I <= loopTo; I++)
			{
				dx *= 0.5;
				C = Result + dx;
				if (!Evaluate(C, ref D))
					break;
				if (D <= YVal)
					Result = C;
				if (Math.Abs(dx) < xacc | D == YVal)
					return true;
			}

			return false;
		}
		
		/// <summary>
		/// Slope at XValue via DDX, after checking the model is solved and XValue lies between the
		/// first and last knots inclusive.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public double CalculateDerivative(double XValue)
		{
			double result = default;
			double dz = default;

			if (mblnIsSolved)
			{
				if (XValue > mdblSplineX[mlngNumSplineObservations])
					Information.Err().Raise(-2147220953, "DataFitX", "X value is out of range of fitted spline", modCommon.DFX_ERR_HELP_FILE, 10039);
				if (XValue < mdblSplineX[1])
					Information.Err().Raise(-2147220953, "DataFitX", "X value is out of range of fitted spline", modCommon.DFX_ERR_HELP_FILE, 10039);

				if (DDX(ref XValue, ref dz))
					result = dz;
				else
					Information.Err().Raise(-2147220961, "DataFitX", "Error calculating the derivative", modCommon.DFX_ERR_HELP_FILE, 10031);
			}
			else
				Information.Err().Raise(-2147220963, "DataFitX", "The model is not solved, the requested property is not available", modCommon.DFX_ERR_HELP_FILE, 10029);

			return result;
		}
		
		/// <summary>
		/// Sorts Arr over indexes 1..n and repeats every move on Brr, so each Arr[i], Brr[i] pair
		/// stays together. It is an iterative quicksort: ranges with L - T below ivSmall are
		/// finished by insertion sort, and larger ones are split around a median-of-three pivot.
		/// Pending ranges wait as low/high pairs on stack B, whose top is Z. The descending branch
		/// repeats the same steps with every comparison reversed.
		/// </summary>
		private void QuickSort2DBL(ref double[] Arr, ref double[] Brr, ref int n, SortTypeEnum Direction = SortTypeEnum.dfxSortAscending)
		{
			double Tmp, S, R;
			int I, J;
			int[] B;
			int Z, T, L, U, ivSmall;
			short Max;

			ivSmall = 7;
			Max = 50;
			// B doubles its size whenever Z passes Max, so deep partitioning cannot overrun the
			// stack.
			B = new int[Max + 1];

			if (Direction == SortTypeEnum.dfxSortAscending)
			{
				Z = 0;
				T = 1;
				L = n;
				while (true)
				{
					if (L - T < ivSmall)
					{
						// Insertion sort of Arr[T..L]. If the inner loop runs past the front, J
						// ends at T - 1 and the value goes to Arr[T].
						int loopTo = L;
						for (I = T + 1; I <= loopTo; I++) // Insertion Sort
						{
							S = Arr[I];
							R = Brr[I];
							int loopTo1 = T;
							for (J = I - 1; J >= loopTo1; J += -1)
							{
								if (Arr[J] <= S)
									break;
								Arr[J + 1] = Arr[J];
								Brr[J + 1] = Brr[J];
							}

							Arr[J + 1] = S;
							Brr[J + 1] = R;
						}
						// An empty stack means the whole array is sorted; otherwise the next
						// pending range is popped.
						if (Z == 0)
							return;
						L = B[Z];
						T = B[Z - 1];
						Z -= 2;
					}
					else
					{
						// The middle element moves to T + 1, then T, T + 1 and L are ordered so
						// that Arr[T] <= Arr[T + 1] <= Arr[L]. Arr[T + 1] becomes the pivot, and
						// the outer two stop the inner scans from running off the range.
						U = (int)Math.Round((T + L) / 2.0);

						Tmp = Arr[U];
						Arr[U] = Arr[T + 1];
						Arr[T + 1] = Tmp;

						Tmp = Brr[U];
						Brr[U] = Brr[T + 1];
						Brr[T + 1] = Tmp;

						if (Arr[T] > Arr[L])
						{
							Tmp = Arr[T];
							Arr[T] = Arr[L];
							Arr[L] = Tmp;

							Tmp = Brr[T];
							Brr[T] = Brr[L];
							Brr[L] = Tmp;
						}
						if (Arr[T + 1] > Arr[L])
						{
							Tmp = Arr[T + 1];
							Arr[T + 1] = Arr[L];
							Arr[L] = Tmp;

							Tmp = Brr[T + 1];
							Brr[T + 1] = Brr[L];
							Brr[L] = Tmp;
						}
						if (Arr[T] > Arr[T + 1])
						{
							Tmp = Arr[T];
							Arr[T] = Arr[T + 1];
							Arr[T + 1] = Tmp;

							Tmp = Brr[T];
							Brr[T] = Brr[T + 1];
							Brr[T + 1] = Tmp;
						}
						I = T + 1;
						J = L;
						S = Arr[T + 1];
						R = Brr[T + 1];
						while (true)
						{
							I += 1;
							if (Arr[I] < S)
								continue;
							do
								J -= 1;
							while (Arr[J] > S);
							if (J < I)
								break;
							Tmp = Arr[I];
							Arr[I] = Arr[J];
							Arr[J] = Tmp;

							Tmp = Brr[I];
							Brr[I] = Brr[J];
							Brr[J] = Tmp;
						}
						// Puts the pivot into its final slot J.
						Arr[T + 1] = Arr[J];
						Arr[J] = S;

						Brr[T + 1] = Brr[J];
						Brr[J] = R;

						Z += 2;
						if (Z > Max)
						{
							Max = (short)(2 * Max);
							B = (int[])Utils.CopyArray(B, new int[Max + 1]);
						}

						// One side is pushed as a pending range and the loop continues on the
						// other.
						if (L - I + 1 >= J - 1)
						{
							B[Z] = L;
							B[Z - 1] = I;
							L = J - 1;
						}
						else
						{
							B[Z] = J - 1;
							B[Z - 1] = T;
							T = I;
						}
					}
				}
			}
			else
			{
				Z = 0;
				T = 1;
				L = n;
				while (true)
				{
					if (L - T < ivSmall)
					{
						int loopTo2 = L;
						for (I = T + 1; I <= loopTo2; I++) // Insertion Sort
						{
							S = Arr[I];
							R = Brr[I];
							int loopTo3 = T;
							for (J = I - 1; J >= loopTo3; J += -1)
							{
								if (Arr[J] >= S)
									break;
								Arr[J + 1] = Arr[J];
								Brr[J + 1] = Brr[J];
							}
							Arr[J + 1] = S;
							Brr[J + 1] = R;
						}
						if (Z == 0)
							return;
						L = B[Z];
						T = B[Z - 1];
						Z -= 2;
					}
					else
					{
						U = (int)Math.Round((T + L) / 2.0);

						Tmp = Arr[U];
						Arr[U] = Arr[T + 1];
						Arr[T + 1] = Tmp;

						Tmp = Brr[U];
						Brr[U] = Brr[T + 1];
						Brr[T + 1] = Tmp;

						if (Arr[T] < Arr[L])
						{
							Tmp = Arr[T];
							Arr[T] = Arr[L];
							Arr[L] = Tmp;

							Tmp = Brr[T];
							Brr[T] = Brr[L];
							Brr[L] = Tmp;
						}
						if (Arr[T + 1] < Arr[L])
						{
							Tmp = Arr[T + 1];
							Arr[T + 1] = Arr[L];
							Arr[L] = Tmp;

							Tmp = Brr[T + 1];
							Brr[T + 1] = Brr[L];
							Brr[L] = Tmp;
						}
						if (Arr[T] < Arr[T + 1])
						{
							Tmp = Arr[T];
							Arr[T] = Arr[T + 1];
							Arr[T + 1] = Tmp;

							Tmp = Brr[T];
							Brr[T] = Brr[T + 1];
							Brr[T + 1] = Tmp;
						}
						I = T + 1;
						J = L;
						S = Arr[T + 1];
						R = Brr[T + 1];
						while (true)
						{
							I += 1;
							if (Arr[I] > S)
								continue;
							do
								J -= 1;
							while (Arr[J] < S);
							if (J < I)
								break;
							Tmp = Arr[I];
							Arr[I] = Arr[J];
							Arr[J] = Tmp;

							Tmp = Brr[I];
							Brr[I] = Brr[J];
							Brr[J] = Tmp;
						}
						Arr[T + 1] = Arr[J];
						Arr[J] = S;

						Brr[T + 1] = Brr[J];
						Brr[J] = R;

						Z += 2;

						if (Z > Max)
						{
							Max = (short)(2 * Max);
							B = (int[])Utils.CopyArray(B, new int[Max + 1]);
						}

						if (L - I + 1 >= J - 1)
						{
							B[Z] = L;
							B[Z - 1] = I;
							L = J - 1;
						}
						else
						{
							B[Z] = J - 1;
							B[Z - 1] = T;
							T = I;
						}
					}
				}
			}
		}
		//**************************************************************************************************
		// Sorted Loader and averaging
		//**************************************************************************************************
		
		private bool AverageValues(ref double[] X, ref double[] Y, ref int n, ref double[] RetX, ref double[] RetY, ref int RetN)
		{
			bool result = false;
			int I;
			int J;
			double Average;

			RetN = 0;
			var loopTo = n;
			for (I = 1; I <= loopTo; I++)
			{
				J = 1;
				Average = Y[I];

				var loopTo1 = n;
				for (int S = I + 1; S <= loopTo1; S++)
				{
					// Exact equality only, so X values that differ by rounding stay separate
					// knots.
					if (X[S] == X[I])
					{
						result = true;
						Average = Average + Y[S];
						J += 1;
						I += 1;
					}
					else
						break;
				}

				RetN += 1;
				// RetX and RetY grow by one slot per knot, keeping their contents.
				RetX = (double[])Utils.CopyArray(RetX, new double[RetN + 1]);
				RetY = (double[])Utils.CopyArray(RetY, new double[RetN + 1]);
				RetX[RetN] = X[I];
				RetY[RetN] = Average / J;
			}
			return result;
		}
		
		/// <summary>
		/// Stores the evaluation state in the shared modCommon.EvaluationOver flag that Solve
		/// tests, and points the shared help path at the application directory. Because both are
		/// shared, constructing any instance resets them for all instances. The model starts
		/// unsolved with zero counts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public CubicSpline()
		{
			modCommon.EvaluationOver = false;
			if (modLicensing.EvaluationExpired())
				modCommon.EvaluationOver = true;

			modCommon.GetLocaleInformation();

			mblnIsSolved = false;
			mstrLogString = "";
			mstrTag = "";
			mlngNumObservations = 0;
			mlngNumSplineObservations = 0;
			modCommon.DFX_ERR_HELP_FILE = DataFitX3.My.MyProject.Application.Info.DirectoryPath;
			NL = "\r\n";
		}
		/// <summary>
		/// Returns the object to the unsolved state. The result collection is kept but emptied,
		/// unlocked only while clearing, and all data and knot arrays and both counts are reset.
		/// The tag and the recorded data range keep their values.
		/// </summary>
		private void InitializeModel()
		{
			if (mColDataCollection == null)
			{
				mColDataCollection = new DataCollection();
				mColDataCollection.SetIsReadOnly(true);
			}
			else
			{
				DataCollection Myobj1 = mColDataCollection;
				if (Myobj1.Count > 0)
				{
					Myobj1.SetIsReadOnly(false);
					Myobj1.RemoveAllSeries();
					Myobj1.SetIsReadOnly(true);
				}
				Myobj1 = null;
			}
			mblnIsSolved = false;
			
			mdblXData = null;
			mdblYData = null;
			
			mdblSplineX = null;
			mdblSplineY = null;
			mdblSplineY2 = null;
			mdblPredictedY = null;
			mdblResiduals = null;
						
			mlngNumObservations = 0;
			mlngNumSplineObservations = 0;
		}
		
		/// <summary>
		/// Replaces the file unless Append is true; a write failure raises.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public void SaveLog(string FilePath, bool Append = false)
		{
			if (!WriteLog(FilePath, Append))
				Information.Err().Raise(-2147220982, "DataFitX", "Error writing to file", modCommon.DFX_ERR_HELP_FILE, 10010);
		}
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private bool WriteLog(string FilePath, bool AppendLog)
		{
			Information.Err().Clear();
			int fnum = 0;
			try
			{
				fnum = FileSystem.FreeFile();
				if (AppendLog)
					FileSystem.FileOpen(fnum, FilePath, OpenMode.Append, OpenAccess.Default, OpenShare.Default, -1);
				else
					FileSystem.FileOpen(fnum, FilePath, OpenMode.Output, OpenAccess.Default, OpenShare.Default, -1);
				// PrintLine writes the text as is, without the quotes WriteLine would add.
				FileSystem.PrintLine(fnum, new object[]{mstrLogString});
				FileSystem.FileClose(fnum);
				return true;
			}
			catch (Exception)
			{
				FileSystem.FileClose(fnum);
				return false;
			}
		}
		/// <summary>
		/// Accepts only versions 7.1 and 8.0, which share the WriteDFT7 layout; any other pair
		/// raises the unsupported-version error. An unsolved model raises before the version is
		/// checked.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public void SaveDFT(string FilePath, int MajorVersion, int MinorVersion)
		{
			if (mblnIsSolved)
			{
				switch (MajorVersion)
				{
					case 7:
					{
						switch (MinorVersion)
						{
							case 1:
								{
									if (!WriteDFT7(ref FilePath, ref MajorVersion, ref MinorVersion))
										Information.Err().Raise(-2147220982, "DataFitX", "Error writing to file", modCommon.DFX_ERR_HELP_FILE, 10010);
									break;
								}

							default:
								{
									Information.Err().Raise(-2147220956, "DataFitX", "Version of DataFit specified in SaveDFT method is not supported", modCommon.DFX_ERR_HELP_FILE, 10036);
									break;
								}
						}

						break;
					}

					case 8:
					{
						switch (MinorVersion)
						{
							case 0:
								{
									if (!WriteDFT7(ref FilePath, ref MajorVersion, ref MinorVersion))
										Information.Err().Raise(-2147220982, "DataFitX", "Error writing to file", modCommon.DFX_ERR_HELP_FILE, 10010);
									break;
								}

							default:
								{
									Information.Err().Raise(-2147220956, "DataFitX", "Version of DataFit specified in SaveDFT method is not supported", modCommon.DFX_ERR_HELP_FILE, 10036);
									break;
								}
						}

						break;
					}

					default:
					{
						Information.Err().Raise(-2147220956, "DataFitX", "Version of DataFit specified in SaveDFT method is not supported", modCommon.DFX_ERR_HELP_FILE, 10036);
						break;
					}
				}
			}
			else
				Information.Err().Raise(-2147220963, "DataFitX", "The model is not solved, the requested property is not available", modCommon.DFX_ERR_HELP_FILE, 10029);
		}
		/// <summary>
		/// Writes a DataFit regression document. It contains a tab-indented header declaring the
		/// columns, empty column headers, fixed solve setup values, one identical block of cell
		/// format settings per column, a note with this library's version, the input rows and the
		/// spline knots. Returns false after closing the handle on any failure.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private bool WriteDFT7(ref string FilePath, ref int MajorVersion, ref int MinorVersion)
		{
			Information.Err().Clear();
			int fnum = 0;
			try
			{
				fnum = FileSystem.FreeFile();
				FileSystem.FileOpen(fnum, FilePath, OpenMode.Output, OpenAccess.Default, OpenShare.Default, -1);
				FileSystem.WriteLine(fnum, new object[]{"B_HEADER"});
				// TAB(4) moves output to column 4 before each value, which indents the header
				// lines.
				FileSystem.WriteLine(fnum, new object[]{FileSystem.TAB(4), "DataFit:  Version " + Conversions.ToString(MajorVersion) + "." + Conversions.ToString(MinorVersion)});
				FileSystem.WriteLine(fnum, new object[]{FileSystem.TAB(4), "filetype=regression"});
				FileSystem.WriteLine(fnum, new object[]{FileSystem.TAB(4), "standarddeviation=false"});
				const int NumDataSeries = 1;
				int NumCols = NumDataSeries + 1;
				// The column count is fixed at 2: one X and one Y column.
				FileSystem.WriteLine(fnum, new object[]{FileSystem.TAB(4), "columns=" + Conversions.ToString(NumCols)});
				FileSystem.WriteLine(fnum, new object[]{"E_HEADER"});
				FileSystem.WriteLine(fnum, new object[]{"B_COLHEADER"});
				int I = 1;
				while (I <= NumCols)
				{
					FileSystem.WriteLine(fnum, new object[]{""});
					I += 1;
				}
				FileSystem.WriteLine(fnum, new object[]{"E_COLHEADER"});
				FileSystem.WriteLine(fnum, new object[]{"B_SOLVESETUP"});
				FileSystem.WriteLine(fnum, 0.0000000001);
				FileSystem.WriteLine(fnum, 250);
				FileSystem.WriteLine(fnum, 10);
				FileSystem.WriteLine(fnum, new object[]{"E_SOLVESETUP"});
				FileSystem.WriteLine(fnum, new object[]{"B_FORMAT"});
				int loopTo = NumCols;
				for (I = 1; I <= loopTo; I++)
				{
					FileSystem.WriteLine(fnum, new object[]{"General"});
					const bool Bold = false;
					const bool IsItalic = false;
					const short Underline = 0;
					const bool IsUnderlined = false;
					const bool StrikeThrough = false;
					const int Sub = 0;
					const bool Wrap = false;
					const bool Sup = false;
					const short BGcolor = 255;
					const short Size = 1100;
					const short Align = 3;
					const short DataType = 1;
					const string Name = "Arial";
					const short TxtColor = 200;
					FileSystem.WriteLine(fnum, new object[]{DataType});
					FileSystem.WriteLine(fnum, new object[]{Bold});
					FileSystem.WriteLine(fnum, new object[]{Align});
					FileSystem.WriteLine(fnum, new object[]{Underline});
					FileSystem.WriteLine(fnum, new object[]{Name});
					FileSystem.WriteLine(fnum, new object[]{TxtColor});
					FileSystem.WriteLine(fnum, new object[]{Bold});
					FileSystem.WriteLine(fnum, new object[]{IsItalic});
					FileSystem.WriteLine(fnum, new object[]{IsUnderlined});
					FileSystem.WriteLine(fnum, new object[]{StrikeThrough});
					FileSystem.WriteLine(fnum, new object[]{Sub});
					FileSystem.WriteLine(fnum, new object[]{Wrap});
					FileSystem.WriteLine(fnum, new object[]{Sup});
					FileSystem.WriteLine(fnum, new object[]{BGcolor});
					FileSystem.WriteLine(fnum, new object[]{Size});
				}
				FileSystem.WriteLine(fnum, new object[]{"E_FORMAT"});
				FileSystem.WriteLine(fnum, new object[]{"B_NOTES"});
				// Includes the revision number, unlike the two-part version written by
				// WriteSolution.
				var Notes = "Solved with DataFitX version " + Conversions.ToString(DataFitX3.My.MyProject.Application.Info.Version.Major) + "." + Conversions.ToString(DataFitX3.My.MyProject.Application.Info.Version.Minor) + "." + Conversions.ToString(DataFitX3.My.MyProject.Application.Info.Version.Revision);
				FileSystem.WriteLine(fnum, new object[]{Notes});
				FileSystem.WriteLine(fnum, new object[]{"E_NOTES"});
				FileSystem.WriteLine(fnum, new object[]{"B_DATA"});
				FileSystem.WriteLine(fnum, new object[]{"B_INPUT"});
				FileSystem.WriteLine(fnum, new object[]{mlngNumObservations});
				double[] D1;
				double[] D2;
				D1 = new double[mlngNumObservations + 1];
				D2 = new double[mlngNumObservations + 1];
				// Input rows come from the first two result series. After Solve these are the X
				// and Y columns from FillResultTables, so each row is an observed X, Y pair.
				mColDataCollection[1].CopyToInternal1DArray(ref D1);
				mColDataCollection[2].CopyToInternal1DArray(ref D2);
				int loopTo1 = mlngNumObservations;
				for (I = 1; I <= loopTo1; I++)
				{
					FileSystem.WriteLine(fnum, new object[]{D1[I], D2[I]});
				}
				FileSystem.WriteLine(fnum, new object[]{"E_INPUT"});
				FileSystem.WriteLine(fnum, new object[]{"B_USERDEFINED"});
				FileSystem.WriteLine(fnum, new object[]{"E_USERDEFINED"});
				if (mblnIsSolved)
				{
					FileSystem.WriteLine(fnum, new object[]{"B_INTERPOLATIONCLASS"});
					FileSystem.WriteLine(fnum, new object[]{"Cubic Spline Interpolation"});
					FileSystem.WriteLine(fnum, new object[]{"Cubic Spline"});
					FileSystem.WriteLine(fnum, 0);
					FileSystem.WriteLine(fnum, false);
					FileSystem.WriteLine(fnum, true);
					FileSystem.WriteLine(fnum, new object[]{"Cubic Spline Interpolation"});
					// Knot count, then one line per knot with X, Y and the second derivative,
					// followed by the recorded data range.
					FileSystem.WriteLine(fnum, mlngNumSplineObservations);
					int loopTo6 = mlngNumSplineObservations;
					for (I = 1; I <= loopTo6; I++)
						FileSystem.WriteLine(fnum, mdblSplineX[I], mdblSplineY[I], mdblSplineY2[I]);
					FileSystem.WriteLine(fnum, mdblInputXMin);
					FileSystem.WriteLine(fnum, mdblInputXMax);
					FileSystem.WriteLine(fnum, mdblInputYMin);
					FileSystem.WriteLine(fnum, mdblInputYMax);
					FileSystem.WriteLine(fnum, false);
					FileSystem.WriteLine(fnum, false);
					FileSystem.WriteLine(fnum, new object[]{"E_INTERPOLATIONCLASS"});
				}
				FileSystem.WriteLine(fnum, new object[]{"E_DATA"});
				FileSystem.FileClose(fnum);
				return true;
			}
			catch (Exception)
			{
				FileSystem.FileClose(fnum);
				return false;
			}
		}
		
		/// <summary>
		/// Requires at least three knots; with fewer it logs the failure and returns with
		/// mblnIsSolved still false, without raising. For example, four observations at only two
		/// distinct X values average down to two knots and stop here. An exception from Spline is
		/// caught, logged with any pending error text, and also clears mlngNumObservations.
		/// </summary>
		private void PerformFit(ref double[] dblXdata, ref double[] dblYdata, ref double[] dblY2Data, ref int lngNumPoints)
		{
			Information.Err().Clear();
			try
			{
				if (lngNumPoints < 3)
				{
					mstrLogString = mstrLogString + "Solution failed: not enough data points" + NL + NL;
					mstrErrorString = "Solution failed: not enough data points";
					return;
				}

				Spline(ref dblXdata, ref dblYdata, ref lngNumPoints, ref dblY2Data);
				mstrLogString = mstrLogString + "Solution complete" + NL + NL;
				mblnIsSolved = true;
			}
			catch (Exception)
			{
				mblnIsSolved = false;
				mlngNumObservations = 0;
				if (!string.IsNullOrEmpty(mstrErrorString))
					mstrLogString += mstrErrorString;
				else
					mstrErrorString = "Solution failed";
				mstrLogString = mstrLogString + "Solution failed" + NL + NL;
			}
		}

		/// <summary>
		/// Computes the second derivative Y2 at each knot of a natural cubic spline, where both end
		/// second derivatives are zero. The forward loop eliminates the tridiagonal system row by
		/// row, keeping modified coefficients in Y2 and right-hand sides in U; the last loop
		/// substitutes back from the final knot. Example: knots X 0,1,2 and Y 0,1,0 give Y2[2] =
		/// -0.25 and U[2] = -3, and back substitution yields Y2 = 0, -3, 0.
		/// </summary>
		private void Spline(ref double[] X, ref double[] Y, ref int n, ref double[] Y2)
		{
			int I;
			int K;
			double p;
			double d;
			double p2;
			double d2;
			double[] U = new double[n + 1];

			// A zero first row fixes the left end's second derivative at zero.
			Y2[1] = 0.0;
			U[1] = 0.0;
			mdblInputYMin = Y[1];
			mdblInputYMax = Y[1];
			mdblInputXMin = X[1];
			// X min and max are simply the first and last knots, because the knots arrive sorted
			// ascending.
			mdblInputXMax = X[n];

			int loopTo = n - 1;
			for (I = 2; I <= loopTo; I++) // iterate over all observations
			{
				p = (X[I] - X[I - 1]) / (X[I + 1] - X[I - 1]);
				d = p * Y2[I - 1] + 2.0;
				Y2[I] = (p - 1.0) / d;
				U[I] = 6.0 * ((Y[I + 1] - Y[I]) / (X[I + 1] - X[I]) - (Y[I] - Y[I - 1]) / (X[I] - X[I - 1])) / (X[I + 1] - X[I - 1]);
				U[I] = (U[I] - p * U[I - 1]) / d;

				if (mdblInputYMin > Y[I])
					mdblInputYMin = Y[I];
				if (mdblInputYMax < Y[I])
					mdblInputYMax = Y[I];
			}
			if (mdblInputYMin > Y[n])
				mdblInputYMin = Y[n];
			if (mdblInputYMax < Y[n])
				mdblInputYMax = Y[n];

			// Zero d and p make Y2[n] zero, the matching condition at the right end.
			d = 0.0;
			p = 0.0;
			p2 = p - d * U[n - 1];
			d2 = d * Y2[n - 1] + 1.0;
			Y2[n] = p2 / d2;
			for (K = n - 1; K >= 1; K -= 1)
				Y2[K] = Y2[K] * Y2[K + 1] + U[K];
		}
		/// <summary>
		/// Evaluates the cubic piece holding X from its two knots and their second derivatives. A
		/// and B weight the left and right knot linearly, and the cubic term bends that line by the
		/// stored curvature. Example with knots X 0,1,2, Y 0,1,0 and Y2 0,-3,0: X 1.5 gives Kl 2,
		/// Kh 3, A = B = 0.5, and Y = 0.5 + (-0.375)(-3)/6 = 0.6875. Any exception returns false.
		/// </summary>
		private bool Splint(double X, ref double Y)
		{
			Information.Err().Clear();
			double A;
			double B;
			double H;
			int Kl;
			int Kh;
			int K;
			bool result;

			try
			{
				// find the interval
				Kl = 1;
				Kh = mlngNumSplineObservations;

				// X outside the knot range ends on the first or last interval, where its cubic is
				// extended.
				while (true)
				{
					if (Kh - Kl <= 1)
						break;
					K = (int)Math.Round((Kh + Kl) / 2.0);
					if (mdblSplineX[K] > X)
						Kh = K;
					else
						Kl = K;
				}

				H = mdblSplineX[Kh] - mdblSplineX[Kl];
				A = (mdblSplineX[Kh] - X) / H;
				B = (X - mdblSplineX[Kl]) / H;
				Y = A * mdblSplineY[Kl] + B * mdblSplineY[Kh] + ((Math.Pow(A, 3.0) - A) * mdblSplineY2[Kl] + (Math.Pow(B, 3.0) - B) * mdblSplineY2[Kh]) * Math.Pow(H, 2.0) / 6.0;

				result = true;
			}
			catch (Exception)
			{
				result = false;
			}

			return result;
		}
		
		/// <summary>
		/// Both end knots are allowed by the range checks; an evaluation failure raises the
		/// model-evaluation error.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public double PredictValue(double XValue)
		{
			double result = default;
			double dz = default;
			if (mblnIsSolved)
			{
				if (XValue > mdblSplineX[mlngNumSplineObservations])
				{
					Information.Err().Raise(-2147220953, "DataFitX", "X value is out of range of fitted spline", modCommon.DFX_ERR_HELP_FILE, 10039);
				}
				if (XValue < mdblSplineX[1])
				{
					Information.Err().Raise(-2147220953, "DataFitX", "X value is out of range of fitted spline", modCommon.DFX_ERR_HELP_FILE, 10039);
				}
				if (Evaluate(XValue, ref dz))
					result = dz;
				else
					Information.Err().Raise(-2147220962, "DataFitX", "Error evaluating the model", modCommon.DFX_ERR_HELP_FILE, 10030);
			}
			else
				Information.Err().Raise(-2147220963, "DataFitX", "The model is not solved, the requested property is not available", modCommon.DFX_ERR_HELP_FILE, 10029);

			return result;
		}
		/// <summary>
		/// The one path to spline values for PredictValue, the root finders and the integrators. It
		/// clears pending Err state and turns an exception into false.
		/// </summary>
		private bool Evaluate(double dblX, ref double dblResult)
		{
			Information.Err().Clear();
			bool result;
			try
			{
				result = Splint(dblX, ref dblResult);
			}
			catch (Exception)
			{
				result = false;
			}

			return result;
		}
		/// <summary>
		/// Discards the fit and its result series, leaving the object unsolved.
		/// </summary>
		public void ClearFit()
		{
			InitializeModel();
		}
		
		/// <summary>
		/// Requires x and y series with equal counts; when FindInfo also reports an sd series, its
		/// count must match as well. Each failure sets mstrErrorString and raises. Returns the
		/// shared count, which Solve uses to size its arrays, and the keys passed back in XSeries
		/// and YSeries are what Solve uses to index ObservedData.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private int ValidateData(ref DataCollection ObservedData, ref bool IsWeighted, ref string XSeries, ref string YSeries, ref string SDSeries)
		{
			int NumXObservations = default;
			int NumYObservations = default;
			int NumSDObservations = default;
			int NumberOfObservations = 0;
			bool Result;

			DataCollection argColDataCollection = ObservedData;

			Result = argColDataCollection.FindInfo("x", ref XSeries, ref NumXObservations);
			if (!Result)
			{
				mstrErrorString = "Missing independent data series X";
				Information.Err().Raise(-2147220968, "DataFitX", "Missing independent data series X", modCommon.DFX_ERR_HELP_FILE, 10024);
			}

			Result = argColDataCollection.FindInfo("y", ref YSeries, ref NumYObservations);
			if (!Result)
			{
				mstrErrorString = "Missing dependent data series Y";
				Information.Err().Raise(-2147220966, "DataFitX", "Missing dependent data series Y", modCommon.DFX_ERR_HELP_FILE, 10026);
			}

			if (NumXObservations == NumYObservations)
				NumberOfObservations = NumXObservations;
			else
			{
				mstrErrorString = "The number of observations for included DataSeries objects must be equal to perform the requested operation";
				Information.Err().Raise(-2147220980, "DataFitX", "The number of observations for included DataSeries objects must be equal to perform the requested operation", modCommon.DFX_ERR_HELP_FILE, 10012);
			}

			Result = argColDataCollection.FindInfo("sd", ref SDSeries, ref NumSDObservations);
			if (!Result)
				IsWeighted = false;
			else
			{
				IsWeighted = true;
				if (NumberOfObservations != NumSDObservations)
				{
					mstrErrorString = "The number of observations for included DataSeries objects must be equal to perform the requested operation";
					Information.Err().Raise(-2147220980, "DataFitX", "The number of observations for included DataSeries objects must be equal to perform the requested operation", modCommon.DFX_ERR_HELP_FILE, 10012);
				}
			}

			argColDataCollection = null;
			return NumberOfObservations;
		}
		
		/// <summary>
		/// Runs the same checks and search as CalculateRoots, but returns a 0-based object array
		/// built by late-bound index sets from MyArray[0..RootCount-1]. With no roots it returns
		/// null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public object CalculateRootsAlt(double YValue, double XLowerBound, double XUpperBound, int NumIntervals = 100)
		{
			object result = default;
			int ErrIntervals = default;
			int RootCount = default;
			double[] MyArray;
			object Roots;
			int I;
			if (mblnIsSolved)
			{
				if (XLowerBound > mdblSplineX[mlngNumSplineObservations] | XLowerBound < mdblSplineX[1])
					Information.Err().Raise(-2147220953, "DataFitX", "X value is out of range of fitted spline", modCommon.DFX_ERR_HELP_FILE, 10039);
				if (XUpperBound > mdblSplineX[mlngNumSplineObservations] | XUpperBound < mdblSplineX[1])
					Information.Err().Raise(-2147220953, "DataFitX", "X value is out of range of fitted spline", modCommon.DFX_ERR_HELP_FILE, 10039);
				if (NumIntervals < 3)
					Information.Err().Raise(-2147220964, "DataFitX", "Invalid argument", modCommon.DFX_ERR_HELP_FILE, 10028);
				else
					ErrIntervals = NumIntervals;
				MyArray = GetRoots(ref XLowerBound, ref XUpperBound, ref ErrIntervals, ref YValue, ref RootCount);
				if (RootCount > 0)
				{
					Roots = new object[RootCount - 1 + 1];
					int loopTo = RootCount - 1;
					for (I = 0; I <= loopTo; I++)
						NewLateBinding.LateIndexSet(Roots, new object[]{I, MyArray[I]}, null);
					result = Roots;
				}
			}
			else
				Information.Err().Raise(-2147220963, "DataFitX", "The model is not solved, the requested property is not available", modCommon.DFX_ERR_HELP_FILE, 10029);

			return result;
		}
	}
}
