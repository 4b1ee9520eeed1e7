/*
 * Keeps an ordered, name-keyed set of DataSeries whose read-only flag is pushed down to every
 * series, and supplies the helpers used by the public members in the Series file. Lookups, counts
 * and observation extremes wrap their work in VB error handling and turn any failure into a
 * numbered DataFitX error. CalcCorr and CalcCovar compute Pearson correlation and sample
 * covariance from arrays read from index 1. The two file readers parse a delimited text file line
 * by line, turn date fields into OLE Automation numbers, drop rows that fail validation and append
 * each accepted field to its series through a late-bound AddObservation call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DataFitX3
{
	[ProgId("DataCollection_NET.DataCollection")]
	public partial class DataCollection : System.Collections.IEnumerable
	{

		/// <summary>
		/// VB Collection of DataSeries keyed by series name. Positions are 1-based and enumeration
		/// follows insertion order, which fixes column order in exports and in reads without
		/// headings.
		/// </summary>
		private Collection mColDataSeries;

		/// <summary>
		/// Collection-wide lock. SetIsReadOnly copies it into every existing series and
		/// AddSeriesSafe into each new one.
		/// </summary>
		private bool mblnIsReadOnly;

		/// <summary>
		/// SeriesIndex goes straight to the Collection, so a string looks a series up by name and a
		/// number by its 1-based position.
		/// </summary>
		public DataSeries this[object SeriesIndex] {
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			get {
				
				// Clears any earlier VB Err state before the lookup, so only a failure from this
				// call is reported.
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
				
				DataSeries vntItem = default(DataSeries);
				
				try {
					vntItem = (DataSeries)this.mColDataSeries[SeriesIndex];
				} catch (Exception e) {
					Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(e);
					// Every failure, whether a missing name or an out-of-range position, becomes
					// the same invalid key or index error.
					Information.Err().Raise(-2147220990, "DataFitX", "Invalid key or index", modCommon.DFX_ERR_HELP_FILE, 10002);
					Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
				}
				
				return vntItem;
			}
		}

		public int Count {
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			get {
				
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
				
				int intItems = default(int);
				
				try {
					intItems = this.mColDataSeries.Count;
				} catch (Exception e) {
					Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(e);
					// SetProjectError has just loaded Err from the caught exception, so
					// Description carries that exception's message.
					Information.Err().Raise(-2147220991, "DataFitX", "General Error: " + Information.Err().Description, modCommon.DFX_ERR_HELP_FILE, 10001);
					Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
				}
				
				return intItems;
			}
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			// Returns the Collection's own enumerator, so foreach here and in the other members
			// yields series in insertion order.
			return this.mColDataSeries.GetEnumerator();
		}

		public int NumObservationsMax {
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			get {
				
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
				
				int intMaxObservations = default(int);
				
				try {
					DataSeries objSeries = default(DataSeries);
					int intSeriesObs = default(int);
					
					//	Check each series to find which has the most observations
					intMaxObservations = 0;
					// The maximum starts at 0, so an empty collection reports 0 and
					// ExportSeriesToArray then builds an array with no rows.
					foreach (DataSeries tempLoopVar_objSeries in this.mColDataSeries) {
						objSeries = tempLoopVar_objSeries;
						intSeriesObs = objSeries.NumObservations;
						if (intSeriesObs > intMaxObservations) {
							intMaxObservations = intSeriesObs;
						}
					}
				} catch (Exception e) {
					Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(e);
					Information.Err().Raise(-2147220991, "DataFitX", "General Error: " + Information.Err().Description, modCommon.DFX_ERR_HELP_FILE, 10001);
					Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
				}
				
				return intMaxObservations;
			}
		}

		public int NumObservationsMin {
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			get {
				
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
				
				int getNumObservationsMin = default(int);
				
				try {
					bool blnFirstSeries = false;
					DataSeries objSeries = default(DataSeries);
					int intMinObservations = 0;
					int intSeriesObs = 0;
					
					// Check each series to find which has the fewest observations
					blnFirstSeries = true;
					// The first series seeds the minimum, so no sentinel value is needed, and an
					// empty collection returns 0. Example: series of 5, 3 and 8 observations seed
					// 5, drop to 3, and 3 is kept.
					foreach (DataSeries tempLoopVar_objSeries in this.mColDataSeries) {
						objSeries = tempLoopVar_objSeries;
						if (blnFirstSeries == true) {
							intMinObservations = objSeries.NumObservations;
							blnFirstSeries = false;
						} else {
							intSeriesObs = objSeries.NumObservations;
							if (intSeriesObs < intMinObservations) {
								intMinObservations = intSeriesObs;
							}
						}
					}
					getNumObservationsMin = intMinObservations;
				} catch (Exception e) {
					Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(e);
					Information.Err().Raise(-2147220991, "DataFitX", "General Error: " + Information.Err().Description, modCommon.DFX_ERR_HELP_FILE, 10001);
					Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
				}
				
				return getNumObservationsMin;
			}
		}

		public bool IsReadOnly {
			get {
				
				return this.mblnIsReadOnly;
			}
		}

		internal void SetIsReadOnly(bool Value)
		{
			
			// The flag is stored before the loop, so series added later through AddSeriesSafe also
			// take the new value.
			this.mblnIsReadOnly = Value;
			
			//	Set the sub-objects' IsReadOnly properties
			DataSeries objSeries = default(DataSeries);
			foreach (DataSeries tempLoopVar_objSeries in this.mColDataSeries) {
				objSeries = tempLoopVar_objSeries;
				objSeries.SetIsReadOnly(Value);
			}
			
		}

		public DataCollection()
		{
			
			modCommon.GetLocaleInformation();
			
			this.mColDataSeries = new Collection();
			
			this.mblnIsReadOnly = false;
		}

		/// <summary>
		/// Returns true and fills Name and NumObservations from the first series whose
		/// RegressionKey matches. With no match the ref arguments are not written and the result is
		/// false.
		/// </summary>
		internal bool FindInfo(string RegressionKey, ref string Name, ref int NumObservations)
		{
			
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			
			bool blnFound = false;
			
			try {
				DataSeries objSeries = default(DataSeries);
				var _with1 = this.mColDataSeries;
				
				foreach (DataSeries tempLoopVar_objSeries in _with1) {
					objSeries = tempLoopVar_objSeries;
					var _with2 = objSeries;
					// Only the stored key is lowercased and the comparison is binary, so the
					// caller must pass a lowercase RegressionKey to get a match.
					if (Operators.CompareString(Strings.LCase(_with2.RegressionKey), RegressionKey, false) == 0) {
						blnFound = true;
						Name = _with2.Name;
						NumObservations = _with2.NumObservations;
						break;
					}
				}
			} catch (Exception e) {
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(e);
				// An exception during the scan is reported as not found instead of being raised.
				blnFound = false;
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			
			if (blnFound == true) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Pearson correlation: the sum of deviation products divided by the square root of the
		/// product of the two squared-deviation sums.
		/// </summary>
		private double CalcCorr(ref double[] X, ref double[] Y, ref int n)
		{
			
			double mean1 = 0;
			double mean2 = 0;
			double ComputedValue = default(double);
			int i = 0;
			double XDev = default(double);
			double YDev = default(double);
			double sXX = 0;
			double sYY = 0;
			double sXY = 0;
			
			// Added to the denominator so that a constant series gives 0 instead of dividing by
			// zero. Next to any ordinary product it is too small to change the result.
			double cEPSILON = 1E-20;
			
			mean1 = 0;
			mean2 = 0;
			int _with3 = n;
			// Indices run from 1 through n, so element 0 of each array is never read and each
			// array needs at least n + 1 elements.
			for (i = 1; i <= _with3; i++) {
				mean1 = mean1 + X[i];
				mean2 = mean2 + Y[i];
			}
			mean1 = mean1 / n;
			mean2 = mean2 / n;
			
			sXX = 0;
			sYY = 0;
			sXY = 0;
			int _with4 = n;
			for (i = 1; i <= _with4; i++) {
				XDev = X[i] - mean1;
				YDev = Y[i] - mean2;
				sXX = sXX + Math.Pow(XDev, 2);
				sYY = sYY + Math.Pow(YDev, 2);
				sXY = sXY + XDev * YDev;
			}
			
			// Example: X = 1,2,3 and Y = 2,4,6 give means 2 and 4, sXX = 2, sYY = 8 and sXY = 4,
			// so the result is 4 / sqrt(16) = 1.
			ComputedValue = sXY / (Math.Sqrt(sXX * sYY) + cEPSILON);
			
			return ComputedValue;
		}

		/// <summary>
		/// Sample covariance with an n - 1 divisor, reading X and Y at indices 1 through n. Through
		/// CalculatePairStatistic, n is always at least 2.
		/// </summary>
		private double CalcCovar(ref double[] X, ref double[] Y, ref int n)
		{
			
			double mean1 = 0;
			double mean2 = 0;
			double ComputedValue = default(double);
			int i = 0;
			double XDev = default(double);
			double YDev = default(double);
			double sXY = 0;
			
			double cEPSILON = 1E-20;
			
			mean1 = 0;
			mean2 = 0;
			int _with5 = n;
			for (i = 1; i <= _with5; i++) {
				mean1 = mean1 + X[i];
				mean2 = mean2 + Y[i];
			}
			mean1 = mean1 / n;
			mean2 = mean2 / n;
			
			sXY = 0;
			int _with6 = n;
			for (i = 1; i <= _with6; i++) {
				XDev = X[i] - mean1;
				YDev = Y[i] - mean2;
				sXY = sXY + XDev * YDev;
			}
			
			// Example: the same X = 1,2,3 and Y = 2,4,6 give sXY = 4, so the covariance is 4 / 2 =
			// 2.
			ComputedValue = sXY / (n - 1);
			
			return ComputedValue;
		}

		/// <summary>
		/// Appends file rows to the series named in NameArray, with column i feeding NameArray[i];
		/// NumCols is the length of NameArray. The four read loops share one shape. They differ
		/// only in whether DecimalSep is first rewritten to the locale separator, and whether
		/// quotes are stripped and MissingQualifier is tested.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private void ReadFileUntitled(ref string Filename, ref string[] NameArray, ref string Delimiter, ref string DecimalSep, ref string DateSep, ref int NumCols, ref string MissingQualifier)
		{
			
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			
			string[] strLines = null;
			int intItems = 0;
			int intFileID = 0;
			int i = 0;
			string varRecord = "";
			bool blnValidData = false;
			string strQuote = "";
			System.DateTime dtmDate = default(System.DateTime);
			int intErrNumber = 0;
			
			try {
				// FreeFile picks an unused VB file number, and that number must reach FileClose on
				// both the success path and the error path.
				intFileID = Microsoft.VisualBasic.FileSystem.FreeFile();
				Microsoft.VisualBasic.FileSystem.FileOpen(intFileID, Filename, OpenMode.Input);
				
				//	Handle various parsing situations
				if (Operators.CompareString(MissingQualifier, "", false) == 0) {
					
					//		Normal case
					if (Operators.CompareString(modCommon.gstrDecimalSep, DecimalSep, false) == 0) {
						
						//	Decimal separator matches, no numeric quote strings
						while (Microsoft.VisualBasic.FileSystem.EOF(intFileID) == false) {
							
							// LineInput drops the line terminator, so a blank line arrives as an
							// empty string and is skipped.
							varRecord = Microsoft.VisualBasic.FileSystem.LineInput(intFileID);
							
							if (Operators.CompareString(varRecord, "", false) != 0) {
								strLines = Strings.Split(varRecord, Delimiter);
								// Split returns a 0-based array, so the field count is UBound + 1.
								intItems = Information.UBound(strLines, 1) + 1;
								
								// Rows with fewer than NumCols fields are skipped without an
								// error, and extra trailing fields are ignored.
								if (intItems >= NumCols) {
									blnValidData = true;
									
									//	Check for numeric values where needed
									var _with7 = NumCols - 1;
									for (i = 0; i <= _with7; i++) {
										//Check for missing value
										if ((Operators.CompareString(strLines[i], "", false) == 0) | !Versioned.IsNumeric(strLines[i])) {
											// A field that is empty or not numeric gets one more
											// chance as a date. DateSep is replaced with the
											// locale's date separator, and a valid date is stored
											// as its OLE Automation day number in text form.
											if (Operators.CompareString(DateSep, modCommon.gstrDateSep, false) != 0) {
												strLines[i] = Strings.Replace(strLines[i], DateSep, modCommon.gstrDateSep, 1, -1, CompareMethod.Binary);
											}
											if (Information.IsDate(strLines[i])) {
												dtmDate = Conversions.ToDate(strLines[i]);
												strLines[i] = Conversions.ToString(dtmDate.ToOADate());
											} else {
												// One bad field rejects the whole row, so every
												// series gains the same number of observations. An
												// empty field ends up here too, because it is not a
												// date.
												blnValidData = false;
												break;
											}
										}
									}
									
									if (blnValidData == false) {
										// Moves to the next line without adding any field of the
										// rejected row.
										continue;
									}
									
									//	Add the data to the series
									var _with8 = NumCols - 1;
									for (i = 0; i <= _with8; i++) {
										var _with9 = mColDataSeries[NameArray[i]];
										// Late-bound call on the series keyed by NameArray[i],
										// passing the field text. A throw here ends the read, but
										// observations already added from earlier rows stay.
										NewLateBinding.LateCall(_with9, null, "AddObservation", new object[] { strLines[i] }, null, null, null, true);
									}
								}
							}
						}
					} else {
						
						//	Decimal separator doesn't match, no numeric quote strings
						while (Microsoft.VisualBasic.FileSystem.EOF(intFileID) == false) {
							
							varRecord = Microsoft.VisualBasic.FileSystem.LineInput(intFileID);
							
							if (Operators.CompareString(varRecord, "", false) != 0) {
								
								strLines = Strings.Split(varRecord, Delimiter);
								intItems = Information.UBound(strLines, 1) + 1;
								
								if (intItems >= NumCols) {
									blnValidData = true;
									
									//	Check for numeric values where needed
									var _with10 = NumCols - 1;
									// Each field has DecimalSep replaced with the locale separator
									// before the numeric test. Example with locale "." and
									// DecimalSep ",": "3,5" becomes "3.5".
									for (i = 0; i <= _with10; i++) {
										
										//		Replace decimal separator with the one specified by Locale
										strLines[i] = Strings.Replace(strLines[i], DecimalSep, modCommon.gstrDecimalSep, 1, -1, CompareMethod.Binary);
										
										//Check for missing value
										if ((Operators.CompareString(strLines[i], "", false) == 0) | !Versioned.IsNumeric(strLines[i])) {
											if (Operators.CompareString(DateSep, modCommon.gstrDateSep, false) != 0) {
												strLines[i] = Strings.Replace(strLines[i], DateSep, modCommon.gstrDateSep, 1, -1, CompareMethod.Binary);
											}
											if (Information.IsDate(strLines[i])) {
												dtmDate = Conversions.ToDate(strLines[i]);
												strLines[i] = Conversions.ToString(dtmDate.ToOADate());
											} else {
												blnValidData = false;
												break;
											}
										}
									}
									
									if (blnValidData == false) {
										continue;
									}
									
									//	Add the data to the series
									var _with11 = NumCols - 1;
									for (i = 0; i <= _with11; i++) {
										var _with12 = mColDataSeries[NameArray[i]];
										NewLateBinding.LateCall(_with12, null, "AddObservation", new object[] { strLines[i] }, null, null, null, true);
									}
								}
							}
						}
					}
					
				} else {
					
					//		Numeric values can be quoted
					strQuote = "\"";
					
					if (Operators.CompareString(modCommon.gstrDecimalSep, DecimalSep, false) == 0) {
						
						//	Decimal separator matches, quoted numeric Strings                   
						while (Microsoft.VisualBasic.FileSystem.EOF(intFileID) == false) {
							
							varRecord = Microsoft.VisualBasic.FileSystem.LineInput(intFileID);
							if (Operators.CompareString(varRecord, "", false) != 0) {
								
								//	Remove any quotes
								varRecord = Strings.Replace(varRecord, strQuote, "", 1, -1, CompareMethod.Binary);
								
								// Every double quote was removed from the whole line before
								// splitting, so a quoted "2.5" is tested as 2.5. A delimiter
								// inside quotes still splits the field.
								strLines = Strings.Split(varRecord, Delimiter);
								intItems = Information.UBound(strLines, 1) + 1;
								
								if (intItems >= NumCols) {
									blnValidData = true;
									var _with13 = NumCols - 1;
									for (i = 0; i <= _with13; i++) {
										//Check for missing value
										if ((Operators.CompareString(strLines[i], "", false) == 0) | (Operators.CompareString(strLines[i], MissingQualifier, false) == 0) | !Versioned.IsNumeric(strLines[i])) {
											// A field equal to MissingQualifier also enters the
											// date path, so unless it parses as a date its whole
											// row is dropped like any other invalid row.
											if (Operators.CompareString(DateSep, modCommon.gstrDateSep, false) != 0) {
												strLines[i] = Strings.Replace(strLines[i], DateSep, modCommon.gstrDateSep, 1, -1, CompareMethod.Binary);
											}
											if (Information.IsDate(strLines[i])) {
												dtmDate = Conversions.ToDate(strLines[i]);
												strLines[i] = Conversions.ToString(dtmDate.ToOADate());
											} else {
												blnValidData = false;
												break;
											}
										}
									}
									if (blnValidData == false) {
										continue;
									}
									//	Add the data to the series
									var _with14 = NumCols - 1;
									for (i = 0; i <= _with14; i++) {
										var _with15 = mColDataSeries[NameArray[i]];
										NewLateBinding.LateCall(_with15, null, "AddObservation", new object[] { strLines[i] }, null, null, null, true);
									}
								}
							}
						}
					} else {
						
						//	Decimal separator doesn't match, quoted numeric Strings                   
						while (Microsoft.VisualBasic.FileSystem.EOF(intFileID) == false) {
							
							varRecord = Microsoft.VisualBasic.FileSystem.LineInput(intFileID);
							if (Operators.CompareString(varRecord, "", false) != 0) {
								
								//	Remove any quotes
								varRecord = Strings.Replace(varRecord, strQuote, "", 1, -1, CompareMethod.Binary);
								
								strLines = Strings.Split(varRecord, Delimiter);
								intItems = Information.UBound(strLines, 1) + 1;
								
								if (intItems >= NumCols) {
									blnValidData = true;

									var _with16 = NumCols - 1;
									for (i = 0; i <= _with16; i++) {
										//Replace decimal separator with the one specified by Locale
										strLines[i] = Strings.Replace(strLines[i], DecimalSep, modCommon.gstrDecimalSep, 1, -1, CompareMethod.Binary);
										//Check for missing value
										if ((Operators.CompareString(strLines[i], "", false) == 0) | (Operators.CompareString(strLines[i], MissingQualifier, false) == 0) | !Versioned.IsNumeric(strLines[i])) {
											if (Operators.CompareString(DateSep, modCommon.gstrDateSep, false) != 0) {
												strLines[i] = Strings.Replace(strLines[i], DateSep, modCommon.gstrDateSep, 1, -1, CompareMethod.Binary);
											}
											if (Information.IsDate(strLines[i])) {
												dtmDate = Conversions.ToDate(strLines[i]);
												strLines[i] = Conversions.ToString(dtmDate.ToOADate());
											} else {
												blnValidData = false;
												break;
											}
										}
									}
									if (blnValidData == false) {
										continue;
									}
									//	Add the data to the series
									var _with17 = NumCols - 1;
									for (i = 0; i <= _with17; i++) {
										var _with18 = mColDataSeries[NameArray[i]];
										NewLateBinding.LateCall(_with18, null, "AddObservation", new object[] { strLines[i] }, null, null, null, true);
									}
								}
							}
						}
					}
				}
				
				// Closed here on success; the catch block closes it on failure.
				Microsoft.VisualBasic.FileSystem.FileClose(intFileID);
				
			} catch (Exception e) {
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(e);
				Microsoft.VisualBasic.FileSystem.FileClose(intFileID);

				intErrNumber = Information.Err().Number;

				// VB error 13 is the type-mismatch code and maps to the DataFitX type-mismatch
				// error. Every other failure, including a file that cannot be opened, becomes a
				// read error.
				if (intErrNumber == 13) {
					Information.Err().Raise(-2147220957, "DataFitX", "Type mismatch", modCommon.DFX_ERR_HELP_FILE, 10035);
				} else {
					Information.Err().Raise(-2147220981, "DataFitX", "Error reading from file", modCommon.DFX_ERR_HELP_FILE, 10011);
				}
				
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Creates one series per heading on the first non-blank line, then reads the remaining
		/// lines into those series by heading name, using the same four loop variants as
		/// ReadFileUntitled. Headings go through AddSeriesSafe, so a repeated heading, or one that
		/// matches an existing series, makes Collection.Add throw and is reported as a read error.
		/// Series created before that point remain.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private void ReadFileTitled(ref string Filename, ref string Delimiter, ref string DecimalSep, ref string DateSep, ref string MissingQualifier)
		{
			
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			
			string[] strLines = null;
			int intItems = 0;
			int intFileID = 0;
			int i = 0;
			string varRecord = "";
			bool blnValidData = false;
			string[] strHeadings = null;
			int intHeadings = 0;
			string strQuote = "";
			System.DateTime dtmDate = default(System.DateTime);
			int intErrNumber = 0;

			try {
				// Quotes are always stripped from the heading line, but data lines lose them only
				// in the MissingQualifier branches.
				strQuote = "\"";
				intFileID = Microsoft.VisualBasic.FileSystem.FreeFile();
				Microsoft.VisualBasic.FileSystem.FileOpen(intFileID, Filename, OpenMode.Input);
				
				//	Find the series headings (first non-blank row)
				while (Microsoft.VisualBasic.FileSystem.EOF(intFileID) == false) {
					
					varRecord = Microsoft.VisualBasic.FileSystem.LineInput(intFileID);
					if (Operators.CompareString(varRecord, "", false) != 0) {
						
						//	Remove any quotes
						varRecord = Strings.Replace(varRecord, strQuote, "", 1, -1, CompareMethod.Binary);
						
						strHeadings = Strings.Split(varRecord, Delimiter);
						intHeadings = Information.UBound(strHeadings, 1) + 1;
						var _with19 = intHeadings - 1;
						for (i = 0; i <= _with19; i++) {
							// Headings are trimmed before they become keys, so a heading line "A ,
							// B" names series A and B. Data fields are never trimmed.
							strHeadings[i] = Strings.Trim(strHeadings[i]);
							AddSeriesSafe(strHeadings[i], 0);
						}
						
						// Only the first non-blank line is treated as headings; every later line
						// is data.
						break;
					}
				}
				
				//	Handle various parsing situations
				if (Operators.CompareString(MissingQualifier, "", false) == 0) {
					
					//		Normal case
					if (Operators.CompareString(modCommon.gstrDecimalSep, DecimalSep, false) == 0) {
						
						//	Decimal separator matches, no numeric quote strings
						while (Microsoft.VisualBasic.FileSystem.EOF(intFileID) == false) {
							
							varRecord = Microsoft.VisualBasic.FileSystem.LineInput(intFileID);
							
							if (Operators.CompareString(varRecord, "", false) != 0) {
								strLines = Strings.Split(varRecord, Delimiter);
								intItems = Information.UBound(strLines, 1) + 1;
								
								// If the file has no non-blank line, intHeadings stays 0, every
								// row passes this test and the field loops do nothing, so no
								// observations are added.
								if (intItems >= intHeadings) {
									blnValidData = true;
									
									//	Check for numeric values where needed
									var _with20 = intHeadings - 1;
									for (i = 0; i <= _with20; i++) {
										//Check for missing value
										if ((Operators.CompareString(strLines[i], "", false) == 0) | !Versioned.IsNumeric(strLines[i])) {
											if (Operators.CompareString(DateSep, modCommon.gstrDateSep, false) != 0) {
												strLines[i] = Strings.Replace(strLines[i], DateSep, modCommon.gstrDateSep, 1, -1, CompareMethod.Binary);
											}
											if (Information.IsDate(strLines[i])) {
												dtmDate = Conversions.ToDate(strLines[i]);
												strLines[i] = Conversions.ToString(dtmDate.ToOADate());
											} else {
												blnValidData = false;
												break;
											}
										}
									}
									
									if (blnValidData == false) {
										continue;
									}
									
									//	Add the data to the series
									var _with21 = intHeadings - 1;
									for (i = 0; i <= _with21; i++) {
										// Looks the series up by its trimmed heading, so data
										// column i always feeds the series created from heading i.
										var _with22 = mColDataSeries[strHeadings[i]];
										NewLateBinding.LateCall(_with22, null, "AddObservation", new object[] { strLines[i] }, null, null, null, true);
									}
								}
							}
						}
					} else {
						
						//	Decimal separator doesn't match, no numeric quote strings
						while (Microsoft.VisualBasic.FileSystem.EOF(intFileID) == false) {
							
							varRecord = Microsoft.VisualBasic.FileSystem.LineInput(intFileID);
							
							if (Operators.CompareString(varRecord, "", false) != 0) {
								
								strLines = Strings.Split(varRecord, Delimiter);
								intItems = Information.UBound(strLines, 1) + 1;
								
								if (intItems >= intHeadings) {
									blnValidData = true;
									
									//	Check for numeric values where needed
									var _with23 = intHeadings - 1;
									// As in ReadFileUntitled, DecimalSep in each field is
									// rewritten to the locale separator before the numeric test.
									for (i = 0; i <= _with23; i++) {
										
										//		Replace decimal separator with the one specified by Locale
										strLines[i] = Strings.Replace(strLines[i], DecimalSep, modCommon.gstrDecimalSep, 1, -1, CompareMethod.Binary);
										
										//Check for missing value
										if ((Operators.CompareString(strLines[i], "", false) == 0) | !Versioned.IsNumeric(strLines[i])) {
											if (Operators.CompareString(DateSep, modCommon.gstrDateSep, false) != 0) {
												strLines[i] = Strings.Replace(strLines[i], DateSep, modCommon.gstrDateSep, 1, -1, CompareMethod.Binary);
											}
											if (Information.IsDate(strLines[i])) {
												dtmDate = Conversions.ToDate(strLines[i]);
												strLines[i] = Conversions.ToString(dtmDate.ToOADate());
											} else {
												blnValidData = false;
												break;
											}
										}
									}
									
									if (blnValidData == false) {
										continue;
									}
									
									//	Add the data to the series
									var _with24 = intHeadings - 1;
									for (i = 0; i <= _with24; i++) {
										var _with25 = mColDataSeries[strHeadings[i]];
										NewLateBinding.LateCall(_with25, null, "AddObservation", new object[] { strLines[i] }, null, null, null, true);
									}
								}
							}
						}
					}
					
				} else if (Operators.CompareString(modCommon.gstrDecimalSep, DecimalSep, false) == 0) {
					
					//	Decimal separator matches, quoted numeric Strings                   
					while (Microsoft.VisualBasic.FileSystem.EOF(intFileID) == false) {
						
						varRecord = Microsoft.VisualBasic.FileSystem.LineInput(intFileID);
						if (Operators.CompareString(varRecord, "", false) != 0) {
							
							//	Remove any quotes
							varRecord = Strings.Replace(varRecord, strQuote, "", 1, -1, CompareMethod.Binary);
							
							// Splitting happens after the quote removal above, so quoted numbers
							// are tested without their quotes.
							strLines = Strings.Split(varRecord, Delimiter);
							intItems = Information.UBound(strLines, 1) + 1;
							
							if (intItems >= intHeadings) {
								blnValidData = true;
								var _with26 = intHeadings - 1;
								for (i = 0; i <= _with26; i++) {
									//Check for missing value
									if ((Operators.CompareString(strLines[i], "", false) == 0) | (Operators.CompareString(strLines[i], MissingQualifier, false) == 0) | !Versioned.IsNumeric(strLines[i])) {
										// A field equal to MissingQualifier goes down the date
										// path and, unless it parses as a date, drops its row.
										if (Operators.CompareString(DateSep, modCommon.gstrDateSep, false) != 0) {
											strLines[i] = Strings.Replace(strLines[i], DateSep, modCommon.gstrDateSep, 1, -1, CompareMethod.Binary);
										}
										if (Information.IsDate(strLines[i])) {
											dtmDate = Conversions.ToDate(strLines[i]);
											strLines[i] = Conversions.ToString(dtmDate.ToOADate());
										} else {
											blnValidData = false;
											break;
										}
									}
								}
								if (blnValidData == false) {
									continue;
								}
								//	Add the data to the series
								var _with27 = intHeadings - 1;
								for (i = 0; i <= _with27; i++) {
									var _with28 = mColDataSeries[strHeadings[i]];
									NewLateBinding.LateCall(_with28, null, "AddObservation", new object[] { strLines[i] }, null, null, null, true);
								}
							}
						}
					}
				} else {
					
					//	Decimal separator doesn't match, quoted numeric Strings                   
					while (Microsoft.VisualBasic.FileSystem.EOF(intFileID) == false) {
						
						varRecord = Microsoft.VisualBasic.FileSystem.LineInput(intFileID);
						if (Operators.CompareString(varRecord, "", false) != 0) {
							
							//	Remove any quotes
							varRecord = Strings.Replace(varRecord, strQuote, "", 1, -1, CompareMethod.Binary);
							
							strLines = Strings.Split(varRecord, Delimiter);
							intItems = Information.UBound(strLines, 1) + 1;
							
							if (intItems >= intHeadings) {
								blnValidData = true;
								
								//	Check for numeric values where needed
								var _with29 = intHeadings - 1;
								for (i = 0; i <= _with29; i++) {
									//Replace decimal separator with the one specified by Locale
									strLines[i] = Strings.Replace(strLines[i], DecimalSep, modCommon.gstrDecimalSep, 1, -1, CompareMethod.Binary);
									//Check for missing value
									if ((Operators.CompareString(strLines[i], "", false) == 0) | (Operators.CompareString(strLines[i], MissingQualifier, false) == 0) | !Versioned.IsNumeric(strLines[i])) {
										if (Operators.CompareString(DateSep, modCommon.gstrDateSep, false) != 0) {
											strLines[i] = Strings.Replace(strLines[i], DateSep, modCommon.gstrDateSep, 1, -1, CompareMethod.Binary);
										}
										if (Information.IsDate(strLines[i])) {
											dtmDate = Conversions.ToDate(strLines[i]);
											strLines[i] = Conversions.ToString(dtmDate.ToOADate());
										} else {
											blnValidData = false;
											break;
										}
									}
								}
								if (blnValidData == false) {
									continue;
								}
								//	Add the data to the series
								var _with30 = intHeadings - 1;
								for (i = 0; i <= _with30; i++) {
									var _with31 = mColDataSeries[strHeadings[i]];
									NewLateBinding.LateCall(_with31, null, "AddObservation", new object[] { strLines[i] }, null, null, null, true);
								}
							}
						}
					}
				}
				
				// Closed here on success; the catch block closes it on failure and maps the error.
				Microsoft.VisualBasic.FileSystem.FileClose(intFileID);
				
			} catch (Exception e) {
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(e);
				Microsoft.VisualBasic.FileSystem.FileClose(intFileID);

				intErrNumber = Information.Err().Number;

				// Error 13 becomes the DataFitX type-mismatch error and everything else a read
				// error. Series and observations added before the failure are not removed.
				if (intErrNumber == 13) {
					Information.Err().Raise(-2147220957, "DataFitX", "Type mismatch", modCommon.DFX_ERR_HELP_FILE, 10035);
				} else {
					Information.Err().Raise(-2147220981, "DataFitX", "Error reading from file", modCommon.DFX_ERR_HELP_FILE, 10011);
				}
				
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			
		}
	}
}
