/*
 * Adds, clears, exports and loads the DataSeries held by a DataCollection, and computes
 * correlation or covariance between two of them. The public members check the shared read-only
 * flag and raise numbered DataFitX errors. They then hand off to AddSeriesSafe, ReadFileTitled or
 * ReadFileUntitled, and CalcCorr or CalcCovar, all of which work on the name-keyed mColDataSeries.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DataFitX3
{
	public partial class DataCollection
	{
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public DataSeries AddSeries(string Name)
		{
			DataSeries objSeries = default(DataSeries);
			// The read-only test comes first, so a locked collection reports read-only even when
			// the name is also a duplicate.
			if (this.mblnIsReadOnly) {
				Information.Err().Raise(-2147220960, "DataFitX", "The referenced object is read only", modCommon.DFX_ERR_HELP_FILE, 10032);
			} else if (this.mColDataSeries.Contains(Name)) {
				Information.Err().Raise(-2147220989, "DataFitX", "The specified Name is already associated with an object in the DataCollection", modCommon.DFX_ERR_HELP_FILE, 10003);
			} else {
				objSeries = AddSeriesSafe(Name, 0);
			}
			return objSeries;
		}

		/// <summary>
		/// Callers must make sure Name is not already a key, because Collection.Add throws on a
		/// duplicate key. A PreAllocation of 0 or less skips preallocation.
		/// </summary>
		internal DataSeries AddSeriesSafe(string Name, int PreAllocation)
		{
			//	Add a series by name without the public checks (file readers, result tables)
			DataSeries objSeries = new DataSeries();
			objSeries.SetName(Name);
			// A new series starts with the collection's current lock state, matching what
			// SetIsReadOnly gives existing series.
			objSeries.SetIsReadOnly(this.mblnIsReadOnly);
			if (PreAllocation > 0) {
				objSeries.PreAllocateMemory(ref PreAllocation);
			}
			this.mColDataSeries.Add(objSeries, Name, null, null);
			return objSeries;
		}

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public void RemoveAllSeries()
		{
			if (this.mblnIsReadOnly) {
				Information.Err().Raise(-2147220960, "DataFitX", "The referenced object is read only", modCommon.DFX_ERR_HELP_FILE, 10032);
			} else {
				this.mColDataSeries.Clear();
			}
		}

		public double[,] ExportSeriesToArray()
		{
			//	Rows are observations (0-based), columns are the series in collection order
			double[,] DataArray = new double[this.NumObservationsMax, this.mColDataSeries.Count];
			int i = 0;
			foreach (DataSeries objSeries in this.mColDataSeries) {
				objSeries.CopyTo2DArray(ref DataArray, i);
				i = i + 1;
			}
			return DataArray;
		}

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public void ReadFile(string Filename, DelimiterTypeEnum Delimiter = DelimiterTypeEnum.dfxDelimiterComma, bool HasHeadings = true, string DecimalSeparator = ".", string DateSeparator = "/", string MissingQualifier = "")
		{
			//	With headings the first row names new series; without, the columns fill the existing series in order
			string strDelimiter = ",";
			// Any other value, including the comma default, keeps the comma.
			switch (Delimiter) {
				case DelimiterTypeEnum.dfxDelimiterTab:
					strDelimiter = "\t";
					break;
				case DelimiterTypeEnum.dfxDelimiterSpace:
					strDelimiter = " ";
					break;
				case DelimiterTypeEnum.dfxDelimiterSemicolon:
					strDelimiter = ";";
					break;
			}
			if (this.mblnIsReadOnly) {
				Information.Err().Raise(-2147220960, "DataFitX", "The referenced object is read only", modCommon.DFX_ERR_HELP_FILE, 10032);
			} else if (HasHeadings) {
				ReadFileTitled(ref Filename, ref strDelimiter, ref DecimalSeparator, ref DateSeparator, ref MissingQualifier);
			} else {
				// Series names are captured by position before reading, and file columns beyond
				// the series count are ignored.
				int NumCols = this.mColDataSeries.Count;
				string[] NameArray = new string[NumCols];
				for (int i = 0; i < NumCols; i++) {
					// Collection positions are 1-based, hence i + 1.
					NameArray[i] = ((DataSeries)this.mColDataSeries[i + 1]).Name;
				}
				ReadFileUntitled(ref Filename, ref NameArray, ref strDelimiter, ref DecimalSeparator, ref DateSeparator, ref NumCols, ref MissingQualifier);
			}
		}

		public double CalculateCorrelation(object SeriesIndex1, object SeriesIndex2)
		{
			return CalculatePairStatistic(SeriesIndex1, SeriesIndex2, true);
		}

		public double CalculateCovariance(object SeriesIndex1, object SeriesIndex2)
		{
			return CalculatePairStatistic(SeriesIndex1, SeriesIndex2, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private double CalculatePairStatistic(object SeriesIndex1, object SeriesIndex2, bool Correlation)
		{
			double ComputedValue = 0;
			DataSeries objSeries1 = this[SeriesIndex1];
			DataSeries objSeries2 = this[SeriesIndex2];
			int n = objSeries1.NumObservations;
			if (n != objSeries2.NumObservations) {
				Information.Err().Raise(-2147220980, "DataFitX", "The number of observations for included DataSeries objects must be equal to perform the requested operation", modCommon.DFX_ERR_HELP_FILE, 10012);
			} else if (n < 2) {
				Information.Err().Raise(-2147220985, "DataFitX", "Cannot calculate statistic, series has too few observations", modCommon.DFX_ERR_HELP_FILE, 10007);
			} else {
				double[] X = null;
				double[] Y = null;
				// CalcCorr and CalcCovar read X and Y at indices 1 through n.
				objSeries1.CopyToInternal1DArray(ref X);
				objSeries2.CopyToInternal1DArray(ref Y);
				ComputedValue = Correlation ? CalcCorr(ref X, ref Y, ref n) : CalcCovar(ref X, ref Y, ref n);
			}
			return ComputedValue;
		}
	}
}
