/*
 * Fitting runs in a fixed order of calls. SetModelDefinition must run first: it parses the model
 * and splits its variables into an independent array and a parameter array, both indexed from 1.
 * It also fills RegressionParameters in the same order as the parameter array. Solve reads the
 * series, then calls Curvature repeatedly; Curvature writes X values and trial parameter values
 * into the shared ExpressionParameter objects before each evaluation. Solve then stores values,
 * errors and probabilities in RegressionParameters, and PredictValue works only after that and
 * reuses the same shared objects.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DataFitX3
{
	// Fits the parameters of a model (ModelDefinition, through Expression) to the observations of a DataCollection
	// by weighted least squares (Levenberg-Marquardt on the normal equations, modCommon.gaussj/covsrt). The model's
	// independent variables are X (or X1, X2, ...), read from the series whose RegressionKey is "x" (or "x1", "x2", ...);
	// the dependent series has RegressionKey "y" and an optional "sd" series gives each observation's standard deviation.
	// Every other variable of the model is a fitting parameter.
	[System.Runtime.InteropServices.ProgId("NonlinearRegression_NET.NonlinearRegression")]
	public class NonlinearRegression
	{
		/// <summary>
		/// The loop stops at this many steps at most, or earlier on convergence or once lambda
		/// exceeds 1E+15.
		/// </summary>
		private const int MaxIterations = 250;
		/// <summary>
		/// An accepted step counts as converged when chi-square falls by no more than this
		/// fraction.
		/// </summary>
		private const double Tolerance = 1E-10;

		private Expression mExpression;
		private RegressionParameters mColParameters;
		/// <summary>
		/// Indexed by the number after x: slot 1 holds X or X1, slot 2 holds X2, and slot 0 stays
		/// empty.
		/// </summary>
		private ExpressionParameter[] mIndependent;
		/// <summary>
		/// Filled in the same order as mColParameters, so mParameters[j] and mColParameters[j]
		/// carry the same name; slot 0 stays null.
		/// </summary>
		private ExpressionParameter[] mParameters;
		private bool mblnIsSolved;
		private string mstrErrorString;

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public NonlinearRegression()
		{
			// the evaluation check runs in the constructor of the model's Expression (SetModelDefinition)
			mColParameters = new RegressionParameters();
			// Every error raised later passes this directory as its help file.
			modCommon.DFX_ERR_HELP_FILE = My.MyProject.Application.Info.DirectoryPath;
		}

		public RegressionParameters RegressionParameters => mColParameters;

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public void SetModelDefinition(ModelDefinition ModelDef, InputLocaleEnum InputLocale = InputLocaleEnum.dfxLocaleEnglish)
		{
			// Clears the solved state first. mExpression is assigned only at the end, after all
			// checks pass, so a failed definition leaves Solve refusing to run.
			mblnIsSolved = false;
			mColParameters.IsSolved = false;
			mColParameters.RemoveAll();
			mExpression = null;
			var expression = new Expression();
			expression.SetExpressionDefinition(ModelDef, InputLocale);

			// X or X1..Xn are the independent variables, the rest are parameters
			var independent = new ExpressionParameter[expression.ExpressionParameters.Count + 2];
			var parameters = new ExpressionParameter[1];
			int numIndependent = 0;
			foreach (ExpressionParameter oVariable in expression.ExpressionParameters)
			{
				string name = Strings.LCase(oVariable.Name);
				int index = 0;
				// A plain "x" maps to 1. An x followed by digits that do not start with 0 maps to
				// the parsed number, so "x12" gives 12. Names such as "x05", "xa" or "x+1" keep
				// index 0 and become parameters.
				if (name == "x")
					index = 1;
				else if (name.Length > 1 && name[0] == 'x' && name[1] != '0')
					int.TryParse(name.Substring(1), System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out index);

				if (index > 0 && index < independent.Length)
				{
					// Two variables that map to the same index raise a syntax error.
					if (independent[index] != null)
						Information.Err().Raise(-2147220977, "DataFitX", "Model definition error, invalid model syntax", modCommon.DFX_ERR_HELP_FILE, 10015);
					independent[index] = oVariable;
					numIndependent = Math.Max(numIndependent, index);
				}
				else
				{
					// Grows by one for each parameter, so parameters.Length - 1 is the parameter
					// count.
					Array.Resize(ref parameters, parameters.Length + 1);
					parameters[parameters.Length - 1] = oVariable;
					string key = oVariable.Name;
					mColParameters.Add(ref key);
				}
			}

			if (numIndependent == 0)
				Information.Err().Raise(-2147220973, "DataFitX", "Model definition error, no independent variables detected in model", modCommon.DFX_ERR_HELP_FILE, 10019);
			// Indices must run from 1 to numIndependent without gaps: a model using X1 and X3 but
			// not X2 fails here.
			for (int i = 1; i <= numIndependent; i++)
			{
				if (independent[i] == null)
					Information.Err().Raise(-2147220972, "DataFitX", "Model definition error, at least one independent variable missing", modCommon.DFX_ERR_HELP_FILE, 10020);
			}
			// Length 1 means only the empty slot 0, so no parameter was found.
			if (parameters.Length == 1)
				Information.Err().Raise(-2147220971, "DataFitX", "Model definition error, no fitting parameters detected in model", modCommon.DFX_ERR_HELP_FILE, 10021);

			// Trims the array so that mIndependent.Length - 1 equals the number of X columns used
			// later.
			Array.Resize(ref independent, numIndependent + 1);
			mIndependent = independent;
			mParameters = parameters;
			mExpression = expression;
		}

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public void Solve(DataCollection ObservedData)
		{
			if (modCommon.EvaluationOver)
				Information.Err().Raise(modCommon.DFX_ERR_BASE + modCommon.DFX_ERR_EVAL_EXPIRED, "DataFitX", modCommon.DFX_ERR_EVAL_EXPIRED_DESC, modCommon.DFX_ERR_HELP_FILE, modCommon.DFX_HELP_CONTEXT_OFFSET + modCommon.DFX_ERR_EVAL_EXPIRED);
			if (mExpression == null)
				Information.Err().Raise(-2147220969, "DataFitX", "The model has not yet been defined, or the current definition is invalid", modCommon.DFX_ERR_HELP_FILE, 10023);

			mblnIsSolved = false;
			mColParameters.IsSolved = false;
			int numX = mIndependent.Length - 1;
			short ma = (short)(mParameters.Length - 1);

			// observations: X[i, k], Y[i], weights from the "sd" series
			int n = 0;
			// ReadSeries sets n to the number of y observations. The arrays below use n + 1 slots
			// and are indexed from 1.
			double[] Y = ReadSeries(ObservedData, "y", ref n, modCommon.DFX_ERR_Y_SERIES_MISSING_DESC, modCommon.DFX_ERR_Y_SERIES_MISSING);
			double[,] X = new double[n + 1, numX + 1];
			for (int k = 1; k <= numX; k++)
			{
				int nx = 0;
				// A single independent named plain X reads the series keyed "x". Otherwise column
				// k reads "x1", "x2" and so on, even when the model uses only X1.
				double[] column = numX == 1 && Strings.LCase(mIndependent[1].Name) == "x"
					? ReadSeries(ObservedData, "x", ref nx, modCommon.DFX_ERR_X_SERIES_MISSING_DESC, modCommon.DFX_ERR_X_SERIES_MISSING)
					: ReadSeries(ObservedData, "x" + Conversions.ToString(k), ref nx, modCommon.DFX_ERR_XN_SERIES_MISSING_DESC, modCommon.DFX_ERR_XN_SERIES_MISSING);
				CheckCount(nx, n);
				for (int i = 1; i <= n; i++)
					X[i, k] = column[i];
			}
			double[] Weights = new double[n + 1];
			string sdName = "";
			int nsd = 0;
			// The sd series is optional. Its count must equal n before NormalizeWeights fills
			// Weights from it; without it every observation has weight 1.
			if (ObservedData.FindInfo("sd", ref sdName, ref nsd))
			{
				CheckCount(nsd, n);
				double[] sd = ReadSeries(ObservedData, "sd", ref nsd, "", 0);
				modCommon.NormalizeWeights(ref sd, ref Weights, ref n);
			}
			else
			{
				for (int i = 1; i <= n; i++)
					Weights[i] = 1.0;
			}

			// parameters: initial estimates, and which are held constant
			double[] a = new double[ma + 1];
			int[] IA = new int[ma + 1];
			short mfit = 0;
			for (int j = 1; j <= ma; j++)
			{
				double estimate = 0;
				EstimateTypeEnum estimateType = default;
				mColParameters[j].GetEstimateInfo(ref estimate, ref estimateType);
				a[j] = estimate;
				// Only parameters whose estimate type is dfxEstimateAdjust are fitted (IA = 1).
				// The others stay fixed at their estimate, and mfit counts the fitted ones.
				IA[j] = estimateType == EstimateTypeEnum.dfxEstimateAdjust ? 1 : 0;
				if (IA[j] != 0)
					mfit = (short)(mfit + 1);
			}
			// Requiring more observations than fitted parameters keeps dof = n - mfit positive for
			// the variance below.
			if (n <= mfit)
				Information.Err().Raise(-2147220985, "DataFitX", "Cannot calculate statistic, series has too few observations", modCommon.DFX_ERR_HELP_FILE, 10007);

			try
			{
				double[,] alpha = new double[mfit + 1, mfit + 1];
				double[] beta = new double[mfit + 1];
				// Curvature adds into alpha and beta, so each call needs freshly zeroed arrays.
				double chisq = Curvature(ref X, ref Y, ref Weights, n, a, IA, mfit, alpha, beta);
				if (double.IsNaN(chisq) || double.IsInfinity(chisq))
					throw new InvalidOperationException("the model cannot be evaluated at the initial estimates");
				double lambda = 0.001;
				for (int iteration = 1; iteration <= MaxIterations; iteration++)
				{
					// solve (alpha + lambda diag(alpha)) da = beta, try the step
					double[,] trial = new double[mfit + 1, mfit + 1];
					double[] da = new double[mfit + 1];
					for (int j = 1; j <= mfit; j++)
					{
						for (int k = 1; k <= mfit; k++)
							trial[j, k] = alpha[j, k];
						// Only the diagonal is scaled by 1 + lambda. A large lambda shortens the
						// step toward gradient descent, and a small lambda approaches a
						// Gauss-Newton step.
						trial[j, j] = alpha[j, j] * (1.0 + lambda);
						da[j] = beta[j];
					}
					// trial is overwritten, and the code then uses da as the step for the fitted
					// parameters only.
					modCommon.gaussj(ref trial, ref mfit, ref mfit, ref da, ref mstrErrorString);
					double[] atry = (double[])a.Clone();
					// l counts fitted parameters and maps da[l] back to parameter j. Fixed
					// parameters keep their value in atry.
					for (int j = 1, l = 0; j <= ma; j++)
					{
						if (IA[j] != 0)
						{
							l++;
							atry[j] = a[j] + da[l];
						}
					}
					double[,] alphaTry = new double[mfit + 1, mfit + 1];
					double[] betaTry = new double[mfit + 1];
					double chisqTry = Curvature(ref X, ref Y, ref Weights, n, atry, IA, mfit, alphaTry, betaTry);
					// A step that does not raise chi-square is accepted and lambda shrinks
					// tenfold. Otherwise a is kept and lambda grows tenfold: from 0.001, three
					// rejections in a row reach 1.
					if (chisqTry <= chisq)
					{
						// Example: chisq 100 falling to 99.999999995 drops by 5E-9. That is below
						// 1E-10 × 99.999999995 ≈ 1E-8, so the loop stops after accepting this
						// step. With chisqTry 0 the floor makes the bound 1E-310.
						bool converged = chisq - chisqTry <= Tolerance * Math.Max(chisqTry, 1E-300);
						for (int j = 1; j <= ma; j++)
							mColParameters[j].SetPreviousValue(a[j]);
						lambda *= 0.1;
						a = atry;
						// Curvature at atry already produced the matching alpha and beta, so they
						// are reused rather than recomputed.
						alpha = alphaTry;
						beta = betaTry;
						chisq = chisqTry;
						if (converged)
							break;
					}
					else
					{
						lambda *= 10.0;
						if (lambda > 1E+15)
							break;
					}
				}

				// covariance: s^2 (J'WJ)^-1 for the adjusted parameters, zero rows for the constant ones
				double[,] covar = new double[ma + 1, ma + 1];
				double[] dummy = new double[mfit + 1];
				// alpha holds the normal matrix of the last accepted point, and after this call
				// the code reads alpha as its inverse. The dummy right-hand side is not used
				// afterwards.
				modCommon.gaussj(ref alpha, ref mfit, ref mfit, ref dummy, ref mstrErrorString);
				int dof = n - mfit;
				// Residual variance is chisq / dof. For example, chisq 12 with 10 observations and
				// 2 fitted parameters gives 12 / 8 = 1.5.
				double variance = chisq / dof;
				for (int j = 1; j <= mfit; j++)
					for (int k = 1; k <= mfit; k++)
						covar[j, k] = alpha[j, k] * variance;
				// covsrt moves the packed fitted block into the rows and columns of the parameters
				// flagged in IA.
				modCommon.covsrt(ref covar, ref ma, ref ma, ref IA, ref mfit);

				for (int j = 1; j <= ma; j++)
				{
					RegressionParameter oParameter = mColParameters[j];
					double se = Math.Sqrt(covar[j, j]);
					oParameter.SetValue(a[j]);
					oParameter.SetStandardError(se);
					oParameter.Covariance = covar[j, j];
					oParameter.ErrorDOF = dof;
					oParameter.ModelStandardError = Math.Sqrt(variance);
					double probT = 1.0;
					// A fixed parameter has se 0 and keeps probT at 1.
					if (se > 0)
					{
						// two-sided probability of |t| = |value / standard error| under the null hypothesis
						double halfDOF = 0.5 * dof;
						double half = 0.5;
						double t = a[j] / se;
						// With dof 10 and t 2, xArg is 10 / 14 ≈ 0.714. A larger |t| pushes xArg
						// toward 0 and the probability down with it.
						double xArg = dof / (dof + t * t);
						probT = modCommon.betai(ref halfDOF, ref half, ref xArg);
					}
					oParameter.SetProbT(probT);
				}
				mColParameters.SetCovariance(ref covar);
				mColParameters.IsSolved = true;
				mblnIsSolved = true;
			}
			catch (Exception e)
			{
				// Prefers the message that gaussj left in mstrErrorString, then clears it so a
				// later failure does not reuse it.
				string reason = string.IsNullOrEmpty(mstrErrorString) ? e.Message : mstrErrorString;
				mstrErrorString = "";
				Information.Err().Raise(-2147220991, "DataFitX", "General Error: " + reason, modCommon.DFX_ERR_HELP_FILE, 10001);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public double PredictValue(params double[] XValues)
		{
			double result = 0;
			if (!mblnIsSolved)
				Information.Err().Raise(-2147220963, "DataFitX", "The model is not solved, the requested property is not available", modCommon.DFX_ERR_HELP_FILE, 10029);
			else
			{
				// The shared objects still hold whatever the last evaluation wrote, such as a
				// perturbed or rejected trial value, so the fitted values are copied in first.
				for (int j = 1; j < mParameters.Length; j++)
					mParameters[j].Value = mColParameters[j].Value;
				for (int k = 1; k < mIndependent.Length; k++)
					mIndependent[k].Value = XValues[k - 1];
				result = mExpression.CalculateValue();
			}
			return result;
		}

		// chi-square at a, and the normal equations alpha (J'WJ) and beta (J'W r) of the adjusted parameters
		private double Curvature(ref double[,] X, ref double[] Y, ref double[] W, int n, double[] a, int[] IA, short mfit, double[,] alpha, double[] beta)
		{
			int ma = a.Length - 1;
			double[] dyda = new double[ma + 1];
			double chisq = 0;
			for (int i = 1; i <= n; i++)
			{
				// Loads observation i into the shared independent objects before any model
				// evaluation for that row.
				for (int k = 1; k < mIndependent.Length; k++)
					mIndependent[k].Value = X[i, k];
				double ymod = ModelValue(a);
				for (int j = 1; j <= ma; j++)
				{
					if (IA[j] == 0)
						continue;
					// central difference in parameter j
					double h = 1E-06 * Math.Max(Math.Abs(a[j]), 1E-03);
					double keep = a[j];
					a[j] = keep + h;
					double yPlus = ModelValue(a);
					a[j] = keep - h;
					double yMinus = ModelValue(a);
					// Restores a[j] so the next parameter is differenced around the unperturbed
					// point.
					a[j] = keep;
					dyda[j] = (yPlus - yMinus) / (2.0 * h);
				}
				double dy = Y[i] - ymod;
				for (int j = 1, l = 0; j <= ma; j++)
				{
					if (IA[j] == 0)
						continue;
					l++;
					// Only the lower triangle (k <= j) is summed. l and m count fitted parameters
					// only, so alpha and beta stay packed to mfit entries.
					for (int k = 1, m = 0; k <= j; k++)
					{
						if (IA[k] == 0)
							continue;
						m++;
						alpha[l, m] += W[i] * dyda[j] * dyda[k];
					}
					beta[l] += W[i] * dy * dyda[j];
				}
				chisq += W[i] * dy * dy;
			}
			// Copies the lower triangle into the upper half so alpha is symmetric before Solve
			// passes it to gaussj.
			for (int j = 2; j <= mfit; j++)
				for (int k = 1; k < j; k++)
					alpha[k, j] = alpha[j, k];
			return chisq;
		}

		private double ModelValue(double[] a)
		{
			// Writes every parameter value, fitted or fixed, into the shared objects; the caller
			// must already have set the independents.
			for (int j = 1; j < a.Length; j++)
				mParameters[j].Value = a[j];
			return mExpression.CalculateValue();
		}

		private double[] ReadSeries(DataCollection ObservedData, string RegressionKey, ref int n, string Missing, int ErrorCode)
		{
			string name = "";
			double[] data = default;
			// FindInfo maps the regression key to a series name and sets n. A missing key raises
			// the error supplied by the caller.
			if (!ObservedData.FindInfo(RegressionKey, ref name, ref n))
				Information.Err().Raise(modCommon.DFX_ERR_BASE + ErrorCode, "DataFitX", Missing, modCommon.DFX_ERR_HELP_FILE, modCommon.DFX_HELP_CONTEXT_OFFSET + ErrorCode);
			// Solve reads the returned array at indices 1 to n.
			ObservedData[name].CopyToInternal1DArray(ref data);
			return data;
		}

		private static void CheckCount(int Count, int n)
		{
			if (Count != n)
				Information.Err().Raise(-2147220980, "DataFitX", "The number of observations for included DataSeries objects must be equal to perform the requested operation", modCommon.DFX_ERR_HELP_FILE, 10012);
		}
	}
}
