/*
 * Holds one model expression and turns it into a value. A small tokenizer (getvars_nxt, with
 * getvars_match and getvars_eval on top of it) splits text into number, identifier, keyword and
 * operator tokens. ModelDefToFuncList copies a definition's Y and F1–F9 into an as-given and a
 * user-locale ModelDefinition and into a function list. MakeVars binds variable names in the
 * postfix program to sorted 1-based slots. Evaluate then runs that postfix program on a value
 * stack, with a jump table for conditionals. mpatPostArray, mintPostArrayCount, mdblPostStack,
 * mdblVals and, for conditionals, mjttIfTable must all be filled before CalculateValue is called.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.Compatibility.VB6;
using Microsoft.VisualBasic.CompilerServices;

namespace DataFitX3
{
	[global::System.Runtime.InteropServices.ProgId("Expression_NET.Expression")]
	public partial class Expression
	{
		/// <summary>
		/// Parameter collection whose values Evaluate copies into mdblVals. It is created on first
		/// use, either by the ExpressionParameters property or by InitializeModel, and
		/// InitializeModel empties it on every later call.
		/// </summary>
		private ExpressionParameters mColExpParams;
		/// <summary>
		/// Upper bound of Evaluate's copy loop. Entries 1 through this count of mColExpParams are
		/// read, so the collection must hold at least this many items.
		/// </summary>
		private short mintNumParameters;
		private bool mblnIsValidExpression;
		private string[] mstrVars;
		/// <summary>
		/// Value slots, 1-based, read by ptVariable entries through their Index. Slots
		/// 1..mintNumParameters are refreshed from the parameter collection at the start of every
		/// Evaluate call.
		/// </summary>
		private double[] mdblVals;
		private ModelDefinition mmdModelDef;
		private ModelDefinition mmdModelDefLocal;
		private string mstrTag;
		private string[] mstrFunctionlist;
		private string mstrErrorString;
		/// <summary>
		/// Postfix program, 1-based: entry 0 is never executed or bound. Each entry carries an
		/// OperationType (one of the pt constants), an Operation sub-code, and either a
		/// NumericExpression, an Index or a StringExpression.
		/// </summary>
		private modCommon.PostArrayType[] mpatPostArray;
		/// <summary>
		/// Number of postfix entries Evaluate executes. It can be lower than the array's upper
		/// bound.
		/// </summary>
		private short mintPostArrayCount;
		/// <summary>
		/// Jump targets indexed by the same position as mpatPostArray. Only the entries at function
		/// codes 45 and 46 are read, and their JumpTrue/JumpFalse values are absolute positions in
		/// the postfix program.
		/// </summary>
		private modCommon.JumpTableType[] mjttIfTable;
		/// <summary>
		/// Value stack used by Evaluate. Index 0 is never pushed to, because the stack pointer
		/// starts at 0 and every push increments it before writing.
		/// </summary>
		private double[] mdblPostStack;
		/// <summary>
		/// Holds the value of each sub-definition while the program runs: ptFunctionVarUpdate
		/// stores into it and ptFunctionVarFetch reads from it. The constructor allocates 10 slots,
		/// matching the ten entries (Y, F1–F9) that ModelDefToFuncList can produce.
		/// </summary>
		private double[] mdblFuncStack;
		private bool mblnNeedIfTable;
		private bool[] mblnLockFunction;
		private bool[] mblnParsedFunction;
		private bool mblnParseError;
		private bool mblnCyclicError;
		private bool mblnFuncMissing;
		private string NL;
		private short mintENumericError;
		/// <summary>
		/// Tokenizer error flag in VB boolean form: 0 means no error and -1 means an error. The
		/// expressions ~mintEError are therefore -1 while the input is still good and 0 once it has
		/// failed.
		/// </summary>
		private short mintEError;
		/// <summary>
		/// Input not yet consumed by the tokenizer. Characters are taken from its front, and a
		/// lookahead character is pushed back onto it.
		/// </summary>
		private string mstrEInput;
		/// <summary>
		/// Current token kind: "num", "id", a keyword or list separator as spelled, an operator
		/// string, or the empty string once the input is exhausted.
		/// </summary>
		private string mstrEToken;
		/// <summary>
		/// Exact text of the current token. For operators it is set equal to mstrEToken, so callers
		/// can always read it.
		/// </summary>
		private string mstrESpelling;
		/// <summary>
		/// Used by function codes 36 and 37 to convert between radians and degrees.
		/// </summary>
		private const double PI = 3.14159265358979;

		/// <summary>
		/// Operation-type codes stored in each postfix entry. Evaluate handles exactly these codes;
		/// any other value falls to its default branch and does nothing.
		/// </summary>
		private const short ptOperand = 2;
		private const short ptUnary = 3;
		private const short ptFunction = 4;
		private const short ptBinary = 5;
		private const short ptVariable = 6;
		private const short ptFunctionVarUpdate = 8;
		private const short ptFunctionVarFetch = 9;

		/// <summary>
		/// Resets the error flags, loads s as input, reads the first token, converts the result of
		/// getvars_prs at level 1 to a double and stores it in Value. It returns ~mintEError, so
		/// success gives -1 and failure gives 0.
		/// </summary>
		private short getvars_eval(string s, ref double Value, ref string EqList)
		{
			mintENumericError = 0;
			mintEError = 0;
			mstrEInput = s;
			getvars_nxt();
			short level = 1;
			Value = Conversions.ToDouble(getvars_prs(ref level, ref EqList));
			// The bitwise AND is non-zero only when no error has been recorded yet (~0 = -1) and a
			// token is still left over. For example, "2+3 x" parses "2+3", leaves token "x" and is
			// marked as failed.
			if ((~mintEError & (short)(-(Operators.CompareString(mstrEToken, "", false) != 0 ? 1 : 0))) != 0)
			{
				mintEError = -1;
			}
			return (short)~mintEError;
		}

		/// <summary>
		/// Compares the current token with the expected one in binary, case-sensitive form and sets
		/// the error flag on a mismatch. It always advances to the next token, even after a
		/// mismatch, so parsing continues and the error is only reported at the end.
		/// </summary>
		private void getvars_match(ref string token)
		{
			if ((~mintEError & (short)(-(Operators.CompareString(mstrEToken, token, false) != 0 ? 1 : 0))) != 0)
			{
				mintEError = -1;
			}
			getvars_nxt();
		}

		/// <summary>
		/// Reads one token from the front of mstrEInput. The token kind goes to mstrEToken and its
		/// text to mstrESpelling.
		/// </summary>
		private void getvars_nxt()
		{
			mstrEToken = "";
			mstrESpelling = "";
			string text;
			// Skips spaces, tabs, CR and LF. At the end of the input Strings.Left returns "",
			// which ends the loop and leaves an empty token, the end-of-input marker that
			// getvars_eval checks.
			do
			{
				text = Strings.Left(mstrEInput, 1);
				mstrEInput = Strings.Mid(mstrEInput, 2);
			}
			while (Operators.CompareString(text, " ", false) == 0 | Operators.CompareString(text, "\t", false) == 0 | Operators.CompareString(text, "\r", false) == 0 | Operators.CompareString(text, "\n", false) == 0);

			var token = Strings.LCase(text);
			// A number starts with a digit or the locale decimal separator from
			// modCommon.gstrDecimalSep, so a leading separator such as ".5" is accepted as a
			// number.
			if (Operators.CompareString(token, "0", false) >= 0 && Operators.CompareString(token, "9", false) <= 0 || Operators.CompareString(token, modCommon.gstrDecimalSep, false) == 0)
			{
				mstrEToken = "num";
				do
				{
					mstrESpelling += text;
					text = Strings.Left(mstrEInput, 1);
					mstrEInput = Strings.Mid(mstrEInput, 2);
					// An "e" or "E" ends the mantissa loop immediately, so that the exponent loop
					// below can take the sign that follows it.
					if (Operators.CompareString(text, "e", false) == 0 | Operators.CompareString(text, "E", false) == 0)
					{
						break;
					}
				}
				while (Operators.CompareString(text, "0", false) >= 0 & Operators.CompareString(text, "9", false) <= 0 | Operators.CompareString(text, modCommon.gstrDecimalSep, false) == 0);
				if (Operators.CompareString(text, "e", false) == 0 | Operators.CompareString(text, "E", false) == 0)
				{
					// The exponent loop accepts digits, and a + or - only directly after the e.
					// Trace of "1.5e-3+x": the spelling grows to "1.5e", takes "-" because the
					// last character is e, takes "3", then stops at "+" because the last character
					// is now 3.
					do
					{
						mstrESpelling += text;
						text = Strings.Left(mstrEInput, 1);
						mstrEInput = Strings.Mid(mstrEInput, 2);
					}
					while (Operators.CompareString(text, "0", false) >= 0 & Operators.CompareString(text, "9", false) <= 0 | (Operators.CompareString(text, "-", false) == 0 | Operators.CompareString(text, "+", false) == 0) & Operators.CompareString(Strings.LCase(Strings.Right(mstrESpelling, 1)), "e", false) == 0);
				}
				// Pushes back the lookahead character that ended the number, so the next call
				// starts from it.
				mstrEInput = text + mstrEInput;
			}
			else if (Operators.CompareString(token, "a", false) >= 0 && Operators.CompareString(token, "z", false) <= 0 || Operators.CompareString(token, "A", false) >= 0 && Operators.CompareString(token, "Z", false) <= 0 || Operators.CompareString(token, "_", false) == 0)
			{
				mstrEToken = "id";
				bool condition;
				do
				{
					mstrESpelling += text;
					text = Strings.LCase(Strings.Left(mstrEInput, 1));
					mstrEInput = Strings.Mid(mstrEInput, 2);
					condition = Operators.CompareString(text, "a", false) >= 0 & Operators.CompareString(text, "z", false) <= 0 | Operators.CompareString(text, "A", false) >= 0 & Operators.CompareString(text, "Z", false) <= 0;
					condition = condition | Operators.CompareString(text, "_", false) == 0 | Operators.CompareString(text, "0", false) >= 0 & Operators.CompareString(text, "9", false) <= 0;
				}
				while (condition);
				mstrEInput = text + mstrEInput;
				var index = -1;
				var spelling = Strings.LCase(mstrESpelling);
				// Names matching the list separator or one of the listed VB operator keywords keep
				// index -1 and become their own token, as spelled. Any other name sets index 0 and
				// stays an "id" token, with the name held only in mstrESpelling.
				if (Operators.CompareString(spelling, modCommon.gstrListSep, false) != 0)
				{
					switch (spelling)
					{
						case "and":
						case "eqv":
						case "imp":
						case "mod":
						case "not":
						case "or":
						case "xor":
							break;
						default:
							index = 0;
							break;
					}
				}

				if (index != 0)
				{
					mstrEToken = mstrESpelling;
				}
			}
			else if (Operators.CompareString(token, "<", false) == 0 || Operators.CompareString(token, ">", false) == 0)
			{
				mstrEToken = text;
				text = Strings.Left(mstrEInput, 1);
				if (Operators.CompareString(text, "=", false) == 0 | Operators.CompareString(text, ">", false) == 0)
				{
					mstrEToken += text;
					mstrEInput = Strings.Mid(mstrEInput, 2);
				}
			}
			else
			{
				// Any other single character, including "" at the end of the input, becomes its
				// own token.
				mstrEToken = text;
			}
			if (Operators.CompareString(mstrESpelling, "", false) == 0)
			{
				mstrESpelling = mstrEToken;
			}
		}

		/// <summary>
		/// Returns the object to a no-model state. It empties or creates the parameter collection,
		/// clears the validity and error flags, drops the postfix program and resets the function
		/// lists of both model definitions. It relies on the constructor having created mmdModelDef
		/// and mmdModelDefLocal.
		/// </summary>
		private void InitializeModel()
		{
			if (mColExpParams == null)
			{
				mColExpParams = new ExpressionParameters();
			}
			else
			{
				mColExpParams.RemoveAll();
			}
			mblnNeedIfTable = false;
			mblnIsValidExpression = false;
			mblnParseError = false;
			mblnCyclicError = false;
			mblnFuncMissing = false;
			mintNumParameters = 0;
			mpatPostArray = null;
			mmdModelDef.ResetFunctionList();
			mmdModelDefLocal.ResetFunctionList();
		}

		/// <summary>
		/// Recognises only "pi", in any letter case. strValue is built with
		/// modCommon.gstrDecimalSep so the digits follow the current locale's decimal separator.
		/// For any other token the method returns false with strValue set to "".
		/// </summary>
		private bool IsConstant(ref string token, ref string strValue)
		{
			bool isConstant = true;
			strValue = "";
			var str = Strings.LCase(token);
			if (Operators.CompareString(str, "pi", false) == 0)
			{
				strValue = "3" + modCommon.gstrDecimalSep + "14159265358979";
			}
			else
			{
				isConstant = false;
			}
			return isConstant;
		}

		public bool IsValidExpression
		{
			get
			{
				return mblnIsValidExpression;
			}
		}

		public ModelDefinition ExpressionDefinition
		{
			// Raises a COM-style error through Err when no valid model is held. Otherwise it
			// returns a new ModelDefinition filled by CopyTo, not the instance held in
			// mmdModelDef.
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			get
			{
				if (!mblnIsValidExpression)
				{
					Information.Err().Raise(-2147220969, "DataFitX", "The model has not yet been defined, or the current definition is invalid", modCommon.DFX_ERR_HELP_FILE, 10023);
				}
				var copy = new ModelDefinition();
				mmdModelDef.CopyTo(ref copy);
				return copy;
			}
		}

		public ModelDefinition ExpressionDefinitionLocal
		{
			// Same as ExpressionDefinition, but filled from the locale-converted definition
			// mmdModelDefLocal.
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			get
			{
				if (!mblnIsValidExpression)
				{
					Information.Err().Raise(-2147220969, "DataFitX", "The model has not yet been defined, or the current definition is invalid", modCommon.DFX_ERR_HELP_FILE, 10023);
				}
				var copy = new ModelDefinition();
				mmdModelDefLocal.CopyTo(ref copy);
				return copy;
			}
		}

		/// <summary>
		/// Creates the collection on first access, so this property never returns null.
		/// </summary>
		public ExpressionParameters ExpressionParameters
		{
			get
			{
				if (mColExpParams == null)
				{
					mColExpParams = new ExpressionParameters();
				}
				return mColExpParams;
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
		/// Splits VarString into names, each ended by a comma, and stores them 1-based in var_array
		/// with case-insensitive duplicates removed. The list is then sorted and every postfix
		/// entry whose StringExpression matches a name gets that name's position as its Index. Text
		/// after the last comma is never stored, so the list must end with a comma.
		/// </summary>
		private object MakeVars(ref string VarString, ref string[] var_array)
		{
			object functionRet = null;
			var tempString = VarString;
			var strVar = "";
			var np = 0;
			for (var j = 1; j <= Strings.Len(tempString); j++)
			{
				if (Operators.CompareString(Strings.Mid(tempString, j, 1), ",", false) == 0)
				{
					// Later names are checked against those already stored, ignoring case. Trace
					// of "b,a,B,": "b" becomes entry 1, "a" becomes entry 2 and "B" is skipped as
					// a duplicate.
					if (np > 0)
					{
						var found = false;
						for (var i = 1; i <= np; i++)
						{
							if (Operators.CompareString(Strings.LCase(var_array[i]), Strings.LCase(strVar), false) == 0)
							{
								found = true;
								break;
							}
						}
						if (!found)
						{
							np = np + 1;
							Array.Resize(ref var_array, np + 1);
							var_array[np] = strVar;
						}
						strVar = "";
					}
					else
					{
						// The first name is stored without a duplicate check. This branch also
						// runs for an empty name before a leading comma, storing "".
						np = 1;
						Array.Resize(ref var_array, 2);
						var_array[1] = strVar;
						strVar = "";
					}
				}
				else
				{
					strVar += Strings.Mid(tempString, j, 1);
				}
			}
			var count = np;
			var pass = (short)0;
			var swapped = true;
			// Bubble sort in binary, case-sensitive order, which stops after the first pass with
			// no swaps. For ["b","a"], pass 1 swaps them to ["a","b"]; the loop condition pass <
			// count - 1 then ends it.
			while (pass < count - 1 & swapped)
			{
				swapped = false;
				pass = (short)(pass + 1);
				for (var i = 1; (i <= count - pass); i++)
				{
					if (Operators.CompareString(var_array[i], var_array[i + 1], false) > 0)
					{
						tempString = var_array[i];
						var_array[i] = var_array[i + 1];
						var_array[i + 1] = tempString;
						swapped = true;
					}
				}
			}
			// Binds names to slots. After the sort, the postfix entry for "a" gets Index 1 and the
			// one for "b" gets Index 2, which are the mdblVals slots Evaluate reads. mpatPostArray
			// must already be allocated, and entry 0 is skipped.
			for (var j = 1; j <= count; j++)
			{
				for (var k = 1; k <= Information.UBound(mpatPostArray, 1); k++)
				{
					if (Operators.CompareString(Strings.LCase(mpatPostArray[k].StringExpression), Strings.LCase(var_array[j]), false) == 0)
					{
						mpatPostArray[k].Index = (short)j;
					}
				}
			}
			return functionRet;
		}

		/// <summary>
		/// Builds strFuncList with Y in slot 0 and F1–F9 in slots 1–9, copying each non-empty field
		/// into both stored definitions on the way. The list entry always equals the string stored
		/// in mmdModelDefLocal.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private void ModelDefToFuncList(ref ModelDefinition ModelDef, ref InputLocaleEnum lLocale, ref string[] strFuncList)
		{
			strFuncList = new string[10];
			short i;
			var temp = ModelDef.Description;
			// The description is copied unchanged into both definitions, before any check is made.
			mmdModelDef.Description = temp;
			mmdModelDefLocal.Description = temp;
			// With English input, the text as given goes to mmdModelDef and a user-locale
			// conversion goes to the local copy. Otherwise mmdModelDef gets a default-locale
			// conversion and the local copy gets the user's text.
			if (Operators.CompareString(ModelDef.Y, "", false) != 0)
			{
				temp = ModelDef.Y;
				if (lLocale == InputLocaleEnum.dfxLocaleEnglish)
				{
					mmdModelDef.Y = temp;
					temp = modCommon.StringToUserLocale(ref temp);
					mmdModelDefLocal.Y = temp;
				}
				else
				{
					mmdModelDef.Y = modCommon.StringToDefaultLocale(ref temp);
					mmdModelDefLocal.Y = temp;
				}
				strFuncList[0] = temp;
				i = 0;
			}
			else
			{
				// An empty Y ends the method with a one-entry list holding "". None of F1–F9 are
				// copied to the stored definitions in that case.
				strFuncList = new string[1];
				strFuncList[0] = "";
				return;
			}
			// i tracks the highest non-empty F index. Empty F fields are skipped, so their fields
			// in the stored definitions are left unchanged here.
			if (Operators.CompareString(ModelDef.F1, "", false) != 0)
			{
				temp = ModelDef.F1;
				if (lLocale == InputLocaleEnum.dfxLocaleEnglish)
				{
					mmdModelDef.F1 = temp;
					temp = modCommon.StringToUserLocale(ref temp);
					mmdModelDefLocal.F1 = temp;
				}
				else
				{
					mmdModelDef.F1 = modCommon.StringToDefaultLocale(ref temp);
					mmdModelDefLocal.F1 = temp;
				}
				strFuncList[1] = temp;
				i = 1;
			}
			if (Operators.CompareString(ModelDef.F2, "", false) != 0)
			{
				temp = ModelDef.F2;
				if (lLocale == InputLocaleEnum.dfxLocaleEnglish)
				{
					mmdModelDef.F2 = temp;
					temp = modCommon.StringToUserLocale(ref temp);
					mmdModelDefLocal.F2 = temp;
				}
				else
				{
					mmdModelDef.F2 = modCommon.StringToDefaultLocale(ref temp);
					mmdModelDefLocal.F2 = temp;
				}
				strFuncList[2] = temp;
				i = 2;
			}
			if (Operators.CompareString(ModelDef.F3, "", false) != 0)
			{
				temp = ModelDef.F3;
				if (lLocale == InputLocaleEnum.dfxLocaleEnglish)
				{
					mmdModelDef.F3 = temp;
					temp = modCommon.StringToUserLocale(ref temp);
					mmdModelDefLocal.F3 = temp;
				}
				else
				{
					mmdModelDef.F3 = modCommon.StringToDefaultLocale(ref temp);
					mmdModelDefLocal.F3 = temp;
				}
				strFuncList[3] = temp;
				i = 3;
			}
			if (Operators.CompareString(ModelDef.F4, "", false) != 0)
			{
				temp = ModelDef.F4;
				if (lLocale == InputLocaleEnum.dfxLocaleEnglish)
				{
					mmdModelDef.F4 = temp;
					temp = modCommon.StringToUserLocale(ref temp);
					mmdModelDefLocal.F4 = temp;
				}
				else
				{
					mmdModelDef.F4 = modCommon.StringToDefaultLocale(ref temp);
					mmdModelDefLocal.F4 = temp;
				}
				strFuncList[4] = temp;
				i = 4;
			}
			if (Operators.CompareString(ModelDef.F5, "", false) != 0)
			{
				temp = ModelDef.F5;
				if (lLocale == InputLocaleEnum.dfxLocaleEnglish)
				{
					mmdModelDef.F5 = temp;
					temp = modCommon.StringToUserLocale(ref temp);
					mmdModelDefLocal.F5 = temp;
				}
				else
				{
					mmdModelDef.F5 = modCommon.StringToDefaultLocale(ref temp);
					mmdModelDefLocal.F5 = temp;
				}
				strFuncList[5] = temp;
				i = 5;
			}
			if (Operators.CompareString(ModelDef.F6, "", false) != 0)
			{
				temp = ModelDef.F6;
				if (lLocale == InputLocaleEnum.dfxLocaleEnglish)
				{
					mmdModelDef.F6 = temp;
					temp = modCommon.StringToUserLocale(ref temp);
					mmdModelDefLocal.F6 = temp;
				}
				else
				{
					mmdModelDef.F6 = modCommon.StringToDefaultLocale(ref temp);
					mmdModelDefLocal.F6 = temp;
				}
				strFuncList[6] = temp;
				i = 6;
			}
			if (Operators.CompareString(ModelDef.F7, "", false) != 0)
			{
				temp = ModelDef.F7;
				if (lLocale == InputLocaleEnum.dfxLocaleEnglish)
				{
					mmdModelDef.F7 = temp;
					temp = modCommon.StringToUserLocale(ref temp);
					mmdModelDefLocal.F7 = temp;
				}
				else
				{
					mmdModelDef.F7 = modCommon.StringToDefaultLocale(ref temp);
					mmdModelDefLocal.F7 = temp;
				}
				strFuncList[7] = temp;
				i = 7;
			}
			if (Operators.CompareString(ModelDef.F8, "", false) != 0)
			{
				temp = ModelDef.F8;
				if (lLocale == InputLocaleEnum.dfxLocaleEnglish)
				{
					mmdModelDef.F8 = temp;
					temp = modCommon.StringToUserLocale(ref temp);
					mmdModelDefLocal.F8 = temp;
				}
				else
				{
					mmdModelDef.F8 = modCommon.StringToDefaultLocale(ref temp);
					mmdModelDefLocal.F8 = temp;
				}
				strFuncList[8] = temp;
				i = 8;
			}
			if (Operators.CompareString(ModelDef.F9, "", false) != 0)
			{
				temp = ModelDef.F9;
				if (lLocale == InputLocaleEnum.dfxLocaleEnglish)
				{
					mmdModelDef.F9 = temp;
					temp = modCommon.StringToUserLocale(ref temp);
					mmdModelDefLocal.F9 = temp;
				}
				else
				{
					mmdModelDef.F9 = modCommon.StringToDefaultLocale(ref temp);
					mmdModelDefLocal.F9 = temp;
				}
				strFuncList[9] = temp;
				i = 9;
			}
			// Gaps are rejected. With F1 and F3 set but F2 empty, i is 3, slot 2 is empty, and the
			// error names "F2".
			for (var j = 1; j <= i; j++)
			{
				if (Operators.CompareString(strFuncList[j], "", false) == 0)
				{
					Information.Err().Raise(-2147220974, "DataFitX", "Model definition error, missing sub-definition F" + Conversions.ToString(j), modCommon.DFX_ERR_HELP_FILE, 10018);
				}
			}
			// The list is trimmed to 1 + the highest F index used. With only Y set, i is 0 and the
			// list has a single entry.
			Array.Resize(ref strFuncList, i + 1);
		}

		/// <summary>
		/// Runs the postfix program once and writes the top of the stack to dblResult. Any
		/// exception raised during the run (checked overflow, integer division by zero, a failing
		/// modCommon routine, an index out of range) is caught, and the method returns false
		/// instead.
		/// </summary>
		private bool Evaluate(ref double dblResult)
		{
			bool evaluateRet = false;
			ProjectData.ClearProjectError();
			
			try
			{
				double dblReciprocal;
				double arg1;
				double arg2;
				double arg3;
				object objArg1;
				object objArg2;
				short order;
				double result1 = 0;
				double result2 = 0;
				double result3 = 0;
				double result4 = 0;

				// Parameter values are copied in before every run, so a change to a parameter's
				// Value affects the next evaluation without re-parsing.
				for (var i = 1; i <= mintNumParameters; i++)
				{
					mdblVals[i] = mColExpParams[i].Value;
				}

				// The stack pointer starts at 0, so the first push lands in slot 1. Operands
				// always sit below the operators that use them. Trace of "2-x" with x = 5: push 2
				// into [1], push 5 into [2], then binary code 3 drops the pointer to 1 and stores
				// 2 - 5 = -3 in [1].
				var stackLoc = (short)0;
				for (var i = 1; i <= mintPostArrayCount; i++)
				{
					var pa = mpatPostArray[i];
					switch (pa.OperationType)
					{
						case ptOperand:
							stackLoc = (short) (stackLoc + 1);
							mdblPostStack[stackLoc] = pa.NumericExpression;
							break;
						// Binary operators pop one value. The left operand stays at stackLoc, the
						// right one is read from stackLoc + 1, and the result overwrites the left
						// one.
						case ptBinary:
							stackLoc = (short) (stackLoc - 1);
							switch (pa.Operation)
							{
								case 1:
									mdblPostStack[stackLoc] = Math.Pow(mdblPostStack[stackLoc], mdblPostStack[stackLoc + 1]);
									break;
								case 2:
									mdblPostStack[stackLoc] = mdblPostStack[stackLoc] + mdblPostStack[stackLoc + 1];
									break;
								case 3:
									mdblPostStack[stackLoc] = mdblPostStack[stackLoc] - mdblPostStack[stackLoc + 1];
									break;
								case 4:
									mdblPostStack[stackLoc] = mdblPostStack[stackLoc] * mdblPostStack[stackLoc + 1];
									break;
								case 5:
									mdblPostStack[stackLoc] = mdblPostStack[stackLoc] / mdblPostStack[stackLoc + 1];
									break;
								// Comparisons yield -1 for true and 0 for false, the VB
								// convention. Function code 45 tests for exactly -1, and the
								// bitwise codes 14–16 then act as logical And, Or and Xor on these
								// values.
								case 6:
									// Integer division rounds both operands to long first, using
									// Math.Round's to-even rule. For example, 7.6 \ 2.4 becomes 8
									// / 2 = 4. A zero divisor after rounding throws, and Evaluate
									// then returns false. Plain division by zero in code 5 instead
									// yields an infinity or NaN.
									mdblPostStack[stackLoc] = checked((long) Math.Round(mdblPostStack[stackLoc]) /(long) Math.Round(mdblPostStack[stackLoc + 1]));
									break;
								case 7:
									mdblPostStack[stackLoc] = mdblPostStack[stackLoc] % mdblPostStack[stackLoc + 1];
									break;
								case 8:
									mdblPostStack[stackLoc] = -(mdblPostStack[stackLoc] == mdblPostStack[stackLoc + 1] ? 1 : 0);
									break;
								case 9:
									mdblPostStack[stackLoc] = -(mdblPostStack[stackLoc] < mdblPostStack[stackLoc + 1] ? 1 : 0);
									break;
								case 10:
									mdblPostStack[stackLoc] = -(mdblPostStack[stackLoc] > mdblPostStack[stackLoc + 1] ? 1 : 0);
									break;
								case 11:
									mdblPostStack[stackLoc] = -(!(mdblPostStack[stackLoc] == mdblPostStack[stackLoc + 1]) ? 1 : 0);
									break;
								case 12:
									mdblPostStack[stackLoc] = -(mdblPostStack[stackLoc] <= mdblPostStack[stackLoc + 1] ? 1 : 0);
									break;
								case 13:
									mdblPostStack[stackLoc] = -(mdblPostStack[stackLoc] >= mdblPostStack[stackLoc + 1] ? 1 : 0);
									break;
								case 14:
									mdblPostStack[stackLoc] = checked((long) Math.Round(mdblPostStack[stackLoc]) & (long) Math.Round(mdblPostStack[stackLoc + 1]));
									break;
								case 15:
									mdblPostStack[stackLoc] = checked((long) Math.Round(mdblPostStack[stackLoc]) | (long) Math.Round(mdblPostStack[stackLoc + 1]));
									break;
								case 16:
									mdblPostStack[stackLoc] = checked((long) Math.Round(mdblPostStack[stackLoc]) ^ (long) Math.Round(mdblPostStack[stackLoc + 1]));
									break;
								case 17:
									mdblPostStack[stackLoc] = Conversions.ToDouble(Support.Eqv(mdblPostStack[stackLoc], mdblPostStack[stackLoc + 1]));
									break;
								case 18:
									mdblPostStack[stackLoc] = Conversions.ToDouble(Support.Imp(mdblPostStack[stackLoc], mdblPostStack[stackLoc + 1]));
									break;
								default:
									break;
							}
							break;
						case ptVariable:
							stackLoc = (short) (stackLoc + 1);
							mdblPostStack[stackLoc] = mdblVals[pa.Index];
							break;
						case ptUnary:
							switch (pa.Operation)
							{
								case 1:
									mdblPostStack[stackLoc] = -mdblPostStack[stackLoc];
									break;
								case 2:
									// Bitwise Not on the rounded value, so -1 (true) becomes 0 and
									// 0 becomes -1.
									mdblPostStack[stackLoc] = ~checked((long) Math.Round(mdblPostStack[stackLoc]));
									break;
								default:
									break;
							}
							break;
						// Function codes replace the top value in place unless they take more
						// arguments. Two-argument functions pop one value and three-argument
						// functions pop two, so the first argument always ends up at the new
						// stackLoc.
						case ptFunction:
							switch (pa.Operation)
							{
								case 1:
									mdblPostStack[stackLoc] = Math.Abs(mdblPostStack[stackLoc]);
									break;
								case 2:
									mdblPostStack[stackLoc] = Math.Exp(mdblPostStack[stackLoc]);
									break;
								case 11:
									mdblPostStack[stackLoc] = Math.Sqrt(mdblPostStack[stackLoc]);
									break;
								case 12:
									mdblPostStack[stackLoc] = Math.Cos(mdblPostStack[stackLoc]);
									break;
								case 13:
									mdblPostStack[stackLoc] = Math.Sin(mdblPostStack[stackLoc]);
									break;
								case 14:
									mdblPostStack[stackLoc] = Math.Tan(mdblPostStack[stackLoc]);
									break;
								case 6:
									mdblPostStack[stackLoc] = Math.Log(mdblPostStack[stackLoc]);
									break;
								case 7:
									mdblPostStack[stackLoc] = Math.Log(mdblPostStack[stackLoc]);
									break;
								case 8:
									mdblPostStack[stackLoc] = Math.Log(mdblPostStack[stackLoc]) / Math.Log(10);
									break;
								case 3:
									mdblPostStack[stackLoc] = Conversion.Fix(mdblPostStack[stackLoc]);
									break;
								case 4:
									mdblPostStack[stackLoc] = Conversion.Int(mdblPostStack[stackLoc]);
									break;
								case 5:
									mdblPostStack[stackLoc] = mdblPostStack[stackLoc] - Conversion.Fix(mdblPostStack[stackLoc]);
									break;
								case 9:
									mdblPostStack[stackLoc] = VBMath.Rnd((float)mdblPostStack[stackLoc]);
									break;
								case 10:
									mdblPostStack[stackLoc] = Math.Sign(mdblPostStack[stackLoc]);
									break;
								case 15:
									arg1 = Math.Sqrt(1 - mdblPostStack[stackLoc] * mdblPostStack[stackLoc]);
									mdblPostStack[stackLoc] = modCommon.atan2(ref arg1, ref mdblPostStack[stackLoc]);
									break;
								case 16:
									arg1 = Math.Sqrt(1 - mdblPostStack[stackLoc] * mdblPostStack[stackLoc]);
									arg2 = -mdblPostStack[stackLoc];
									mdblPostStack[stackLoc] = modCommon.atan2(ref arg1, ref arg2) + 2 *Math.Atan(1);
									break;
								case 17:
									mdblPostStack[stackLoc] = Math.Atan(mdblPostStack[stackLoc]);
									break;
								case 18:
									mdblPostStack[stackLoc] = 1 / Math.Cos(mdblPostStack[stackLoc]);
									break;
								case 19:
									mdblPostStack[stackLoc] = 1 / Math.Sin(mdblPostStack[stackLoc]);
									break;
								case 20:
									mdblPostStack[stackLoc] = 1 / Math.Tan(mdblPostStack[stackLoc]);
									break;
								case 21:
									dblReciprocal = 1 / mdblPostStack[stackLoc];
									arg1 = Math.Sqrt(1 - dblReciprocal * dblReciprocal);
									arg2 = -dblReciprocal;
									mdblPostStack[stackLoc] = modCommon.atan2(ref arg1, ref arg2) + 2 * Math.Atan(1);
									break;
								case 22:
									dblReciprocal = 1 / mdblPostStack[stackLoc];
									arg1 = Math.Sqrt(1 - dblReciprocal * dblReciprocal);
									mdblPostStack[stackLoc] = modCommon.atan2(ref arg1, ref dblReciprocal);
									break;
								case 23:
									mdblPostStack[stackLoc] = 1.570796327 - Math.Atan(mdblPostStack[stackLoc]);
									break;
								case 24:
									// Arguments beyond ±707 are clamped to ±707 before the
									// exponentials are taken. For example, 800 is evaluated as
									// 707.
									if (mdblPostStack[stackLoc] > 707)
									{
										mdblPostStack[stackLoc] = 707.0;
									}
									else if (mdblPostStack[stackLoc] < -707)
									{
										mdblPostStack[stackLoc] = -707;
									}
									mdblPostStack[stackLoc] = (Math.Exp(mdblPostStack[stackLoc]) - Math.Exp(-mdblPostStack[stackLoc])) / 2;
									break;
								case 25:
									if (mdblPostStack[stackLoc] > 707)
									{
										mdblPostStack[stackLoc] = 707;
									}
									else if (mdblPostStack[stackLoc] < -707)
									{
										mdblPostStack[stackLoc] = -707;
									}
									mdblPostStack[stackLoc] = (Math.Exp(mdblPostStack[stackLoc]) + Math.Exp(-mdblPostStack[stackLoc])) / 2;
									break;
								case 26:
									// Beyond ±707 these functions skip the exponentials and return
									// their fixed limits, ±1 or 0, directly.
									if (mdblPostStack[stackLoc] > 707)
									{
										mdblPostStack[stackLoc] = 1;
									}
									else if (mdblPostStack[stackLoc] < -707)
									{
										mdblPostStack[stackLoc] = -1;
									}
									else
									{
										mdblPostStack[stackLoc] = (Math.Exp(mdblPostStack[stackLoc]) - Math.Exp(-mdblPostStack[stackLoc])) / (Math.Exp(mdblPostStack[stackLoc]) + Math.Exp(-mdblPostStack[stackLoc]));
									}
									break;
								case 27:
									if (mdblPostStack[stackLoc] > 707)
									{
										mdblPostStack[stackLoc] = 0;
									}
									else if (mdblPostStack[stackLoc] < -707)
									{
										mdblPostStack[stackLoc] = 0;
									}
									else
									{
										mdblPostStack[stackLoc] = 2 / (Math.Exp(mdblPostStack[stackLoc]) + Math.Exp(-mdblPostStack[stackLoc]));
									}
									break;
								case 28:
									if (mdblPostStack[stackLoc] > 707)
									{
										mdblPostStack[stackLoc] = 0;
									}
									else if (mdblPostStack[stackLoc] < -707)
									{
										mdblPostStack[stackLoc] = 0;
									}
									else
									{
										mdblPostStack[stackLoc] = 2 / (Math.Exp(mdblPostStack[stackLoc]) - Math.Exp(-mdblPostStack[stackLoc]));
									}
									break;
								case 29:
									if (mdblPostStack[stackLoc] > 707)
									{
										mdblPostStack[stackLoc] = 1;
									}
									else if (mdblPostStack[stackLoc] < -707)
									{
										mdblPostStack[stackLoc] = -1;
									}
									else
									{
										mdblPostStack[stackLoc] = (Math.Exp(mdblPostStack[stackLoc]) + Math.Exp(-mdblPostStack[stackLoc])) / (Math.Exp(mdblPostStack[stackLoc]) - Math.Exp(-mdblPostStack[stackLoc]));
									}
									break;
								case 30:
									mdblPostStack[stackLoc] = Math.Log(mdblPostStack[stackLoc] + Math.Sqrt(mdblPostStack[stackLoc] * mdblPostStack[stackLoc] + 1));
									break;
								case 31:
									mdblPostStack[stackLoc] = Math.Log(mdblPostStack[stackLoc] + Math.Sqrt(mdblPostStack[stackLoc] * mdblPostStack[stackLoc] - 1));
									break;
								case 32:
									mdblPostStack[stackLoc] = Math.Log((1 + mdblPostStack[stackLoc]) / (1 - mdblPostStack[stackLoc])) / 2;
									break;
								case 33:
									mdblPostStack[stackLoc] = Math.Log((Math.Sqrt(-mdblPostStack[stackLoc] * mdblPostStack[stackLoc] + 1) + 1) / mdblPostStack[stackLoc]);
									break;
								case 34:
									mdblPostStack[stackLoc] = Math.Log((Math.Sign(mdblPostStack[stackLoc]) * Math.Sqrt(mdblPostStack[stackLoc] * mdblPostStack[stackLoc] + 1) + 1) / mdblPostStack[stackLoc]);
									break;
								case 35:
									mdblPostStack[stackLoc] = Math.Log((mdblPostStack[stackLoc] + 1) / (mdblPostStack[stackLoc] - 1)) / 2;
									break;
								case 36:
									mdblPostStack[stackLoc] = mdblPostStack[stackLoc] * 180 / PI;
									break;
								case 37:
									mdblPostStack[stackLoc] = mdblPostStack[stackLoc] * PI / 180;
									break;
								case 38:
									mdblPostStack[stackLoc] = modCommon.erf(ref mdblPostStack[stackLoc]);
									break;
								case 39:
									mdblPostStack[stackLoc] = modCommon.erfc(ref mdblPostStack[stackLoc]);
									break;
								case 40:
									objArg1 = checked((short)Math.Round(mdblPostStack[stackLoc]));
									mdblPostStack[stackLoc] = modCommon.fact(ref objArg1);
									break;
								case 41:
									objArg1 = checked((short)Math.Round(mdblPostStack[stackLoc]));
									mdblPostStack[stackLoc] = modCommon.factln(ref objArg1);
									break;
								case 42:
									mdblPostStack[stackLoc] = Math.Exp(modCommon.gammln(ref mdblPostStack[stackLoc]));
									break;
								case 43:
									mdblPostStack[stackLoc] = modCommon.gammln(ref mdblPostStack[stackLoc]);
									break;
								case 44:
									objArg1 = checked((short) Math.Round(mdblPostStack[stackLoc]));
									mdblPostStack[stackLoc] = modCommon.psi(ref objArg1);
									break;
								case 45:
									// Conditional jump. The condition is popped, and only exactly
									// -1 takes JumpTrue, so any other value, 1 included, takes
									// JumpFalse. The target minus 1 is stored in i because the for
									// loop increments it before the next step runs.
									if (mdblPostStack[stackLoc] == -1)
									{
										i = (short)(mjttIfTable[i].JumpTrue - 1);
									}
									else
									{
										i = (short)(mjttIfTable[i].JumpFalse - 1);
									}
									stackLoc = (short)(stackLoc - 1);
									break;
								case 46:
									// Unconditional jump to JumpTrue, again stored minus 1 for the
									// loop increment. Code 47 is a no-op marker in the program.
									i = (short)(mjttIfTable[i].JumpTrue - 1);
									break;
								case 47:
									break;
								case 48:
									stackLoc = (short)(stackLoc - 1);
									mdblPostStack[stackLoc] = modCommon.gammp(ref mdblPostStack[stackLoc], ref mdblPostStack[stackLoc + 1]);
									break;
								case 49:
									stackLoc = (short)(stackLoc - 1);
									mdblPostStack[stackLoc] = modCommon.gammq(ref mdblPostStack[stackLoc], ref mdblPostStack[stackLoc + 1]);
									break;
								case 50:
									stackLoc = (short)(stackLoc - 1);
									mdblPostStack[stackLoc] = modCommon.beta(ref mdblPostStack[stackLoc], ref mdblPostStack[stackLoc + 1]);
									break;
								case 51:
									stackLoc = (short)(stackLoc - 1);
									mdblPostStack[stackLoc] = modCommon.gammq(ref mdblPostStack[stackLoc], ref mdblPostStack[stackLoc + 1]);
									break;
								case 52:
									stackLoc = (short)(stackLoc - 1);
									// Uses the top value b and the value below it a. It passes
									// 0.5·b, 0.5 and b/(b + a²) to betai and returns 1 minus that
									// result.
									arg1 = 0.5 * mdblPostStack[stackLoc + 1];
									arg2 = 0.5;
									arg3 = mdblPostStack[stackLoc + 1] / (mdblPostStack[stackLoc + 1] + Math.Pow(mdblPostStack[stackLoc], 2.0));
									mdblPostStack[stackLoc] = 1 - modCommon.betai(ref arg1, ref arg2, ref arg3);
									break;
								case 53:
									stackLoc = (short)(stackLoc - 1);
									arg1 = 0.5 * mdblPostStack[stackLoc + 1];
									arg2 = 0.5 * mdblPostStack[stackLoc];
									mdblPostStack[stackLoc] = modCommon.gammp(ref arg1, ref arg2);
									break;
								case 54:
									stackLoc = (short)(stackLoc - 1);
									arg1 = 0.5 * mdblPostStack[stackLoc + 1];
									arg2 = 0.5 * mdblPostStack[stackLoc];
									mdblPostStack[stackLoc] = modCommon.gammq(ref arg1, ref arg2);
									break;
								case 55:
									stackLoc = (short)(stackLoc - 1);
									// The order is the first argument rounded to short, so values
									// outside the short range throw and Evaluate returns false.
									// Orders 0 and 1 use the dedicated routines, and every other
									// order uses the general one.
									if (checked((short)Math.Round(mdblPostStack[stackLoc])) == 0)
									{
										mdblPostStack[stackLoc] = modCommon.bessj0(ref mdblPostStack[stackLoc + 1]);
									}
									else if (checked((short)Math.Round(mdblPostStack[stackLoc])) == 1)
									{
										mdblPostStack[stackLoc] = modCommon.bessj1(ref mdblPostStack[stackLoc + 1]);
									}
									else
									{
										order = checked((short)Math.Round(mdblPostStack[stackLoc]));
										mdblPostStack[stackLoc] = modCommon.bessj(ref order, ref mdblPostStack[stackLoc + 1]);
									}
									break;
								case 56:
									stackLoc = (short)(stackLoc - 1);
									if (checked((short)Math.Round(mdblPostStack[stackLoc])) == 0)
									{
										mdblPostStack[stackLoc] = modCommon.bessy0(ref mdblPostStack[stackLoc + 1]);
									}
									else if (checked((short)Math.Round(mdblPostStack[stackLoc])) == 1)
									{
										mdblPostStack[stackLoc] = modCommon.bessy1(ref mdblPostStack[stackLoc + 1]);
									}
									else
									{
										order = checked((short)Math.Round(mdblPostStack[stackLoc]));
										mdblPostStack[stackLoc] = modCommon.bessy(ref order, ref mdblPostStack[stackLoc + 1]);
									}
									break;
								case 57:
									stackLoc = (short)(stackLoc - 1);
									if (checked((short)Math.Round(mdblPostStack[stackLoc])) == 0)
									{
										mdblPostStack[stackLoc] = modCommon.bessi0(ref mdblPostStack[stackLoc + 1]);
									}
									else if (checked((short)Math.Round(mdblPostStack[stackLoc])) == 1)
									{
										mdblPostStack[stackLoc] = modCommon.bessi1(ref mdblPostStack[stackLoc + 1]);
									}
									else
									{
										order = checked((short)Math.Round(mdblPostStack[stackLoc]));
										mdblPostStack[stackLoc] = Conversions.ToDouble(modCommon.bessi(ref order, ref mdblPostStack[stackLoc + 1]));
									}
									break;
								case 58:
									stackLoc = (short)(stackLoc - 1);
									if (checked((short)Math.Round(mdblPostStack[stackLoc])) == 0)
									{
										mdblPostStack[stackLoc] = modCommon.bessk0(ref mdblPostStack[stackLoc + 1]);
									}
									else if (checked((short)Math.Round(mdblPostStack[stackLoc])) == 1)
									{
										mdblPostStack[stackLoc] = modCommon.bessk1(ref mdblPostStack[stackLoc + 1]);
									}
									else
									{
										order = checked((short)Math.Round(mdblPostStack[stackLoc]));
										mdblPostStack[stackLoc] = modCommon.bessk(ref order, ref mdblPostStack[stackLoc + 1]);
									}
									break;
								case 59:
									stackLoc = (short)(stackLoc - 1);
									// Note the argument order: the top value (second argument) is
									// passed first and the lower value second. Codes 59–62, and
									// likewise 63–66 with bessik, each return one of the four
									// outputs.
									modCommon.bessjy(ref mdblPostStack[stackLoc + 1], ref mdblPostStack[stackLoc], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result1;
									break;
								case 60:
									stackLoc = (short)(stackLoc - 1);
									modCommon.bessjy(ref mdblPostStack[stackLoc + 1], ref mdblPostStack[stackLoc], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result2;
									break;
								case 61:
									stackLoc = (short)(stackLoc - 1);
									modCommon.bessjy(ref mdblPostStack[stackLoc + 1], ref mdblPostStack[stackLoc], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result3;
									break;
								case 62:
									stackLoc = (short)(stackLoc - 1);
									modCommon.bessjy(ref mdblPostStack[stackLoc + 1], ref mdblPostStack[stackLoc], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result4;
									break;
								case 63:
									stackLoc = (short)(stackLoc - 1);
									modCommon.bessik(ref mdblPostStack[stackLoc + 1], ref mdblPostStack[stackLoc], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result1;
									break;
								case 64:
									stackLoc = (short)(stackLoc - 1);
									modCommon.bessik(ref mdblPostStack[stackLoc + 1], ref mdblPostStack[stackLoc], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result2;
									break;
								case 65:
									stackLoc = (short)(stackLoc - 1);
									modCommon.bessik(ref mdblPostStack[stackLoc + 1], ref mdblPostStack[stackLoc], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result3;
									break;
								case 66:
									stackLoc = (short)(stackLoc - 1);
									modCommon.bessik(ref mdblPostStack[stackLoc + 1], ref mdblPostStack[stackLoc], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result4;
									break;
								case 67:
									stackLoc = (short)(stackLoc - 1);
									order = checked((short)Math.Round(mdblPostStack[stackLoc]));
									modCommon.sphbes(ref order, ref mdblPostStack[stackLoc + 1], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result1;
									break;
								case 68:
									stackLoc = (short)(stackLoc - 1);
									order = checked((short)Math.Round(mdblPostStack[stackLoc]));
									modCommon.sphbes(ref order, ref mdblPostStack[stackLoc + 1], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result2;
									break;
								case 69:
									stackLoc = (short)(stackLoc - 1);
									order = checked((short)Math.Round(mdblPostStack[stackLoc]));
									modCommon.sphbes(ref order, ref mdblPostStack[stackLoc + 1], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result3;
									break;
								case 70:
									stackLoc = (short)(stackLoc - 1);
									order = checked((short)Math.Round(mdblPostStack[stackLoc]));
									modCommon.sphbes(ref order, ref mdblPostStack[stackLoc + 1], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result4;
									break;
								case 71:
									stackLoc = (short)(stackLoc - 1);
									mdblPostStack[stackLoc] = Math.Max(mdblPostStack[stackLoc],mdblPostStack[stackLoc + 1]);
									break;
								case 72:
									stackLoc = (short)(stackLoc - 1);
									mdblPostStack[stackLoc] = Math.Min(mdblPostStack[stackLoc],mdblPostStack[stackLoc + 1]);
									break;
								case 73:
									stackLoc = (short)(stackLoc - 1);
									// Mag takes boxed copies by reference. They are written back
									// into both slots, and the magnitude then overwrites stackLoc.
									// Slot stackLoc + 1 is above the new top, so its write-back
									// does not affect the result.
									objArg1 = mdblPostStack[stackLoc];
									objArg2 = mdblPostStack[stackLoc + 1];
									var magnitude = modCommon.Mag(ref objArg1, ref objArg2);
									mdblPostStack[stackLoc + 1] = Conversions.ToDouble(objArg2);
									mdblPostStack[stackLoc] = Conversions.ToDouble(objArg1);
									mdblPostStack[stackLoc] = magnitude;
									break;
								case 74:
									stackLoc = (short)(stackLoc - 2);
									// Three arguments: the first two are rounded to short as l and
									// m, and the third is passed as a double.
									var l = checked((short)Math.Round(mdblPostStack[stackLoc]));
									var m = checked((short)Math.Round(mdblPostStack[stackLoc + 1]));
									mdblPostStack[stackLoc] = modCommon.plgndr(ref l, ref m, ref mdblPostStack[stackLoc + 2]);
									break;
								case 75:
									stackLoc = (short)(stackLoc - 2);
									// The second argument to betai is built as b − a + 1 from the
									// first two values. For example, a = 2 and b = 5 give 4.
									arg1 = mdblPostStack[stackLoc + 1] - mdblPostStack[stackLoc] + 1;
									mdblPostStack[stackLoc] = modCommon.betai(ref mdblPostStack[stackLoc], ref arg1, ref mdblPostStack[stackLoc + 2]);
									break;
								case 76:
									stackLoc = (short)(stackLoc - 2);
									mdblPostStack[stackLoc] = modCommon.betai(ref mdblPostStack[stackLoc], ref mdblPostStack[stackLoc + 1], ref mdblPostStack[stackLoc + 2]);
									break;
								case 77:
									stackLoc = (short)(stackLoc - 2);
									// Calls betai with 0.5·a, 0.5·b and a/(a + b·c), where a, b
									// and c are the three arguments in order.
									arg1 = 0.5 * mdblPostStack[stackLoc];
									arg2 = 0.5 * mdblPostStack[stackLoc + 1];
									arg3 = mdblPostStack[stackLoc] / (mdblPostStack[stackLoc] + mdblPostStack[stackLoc + 1] * mdblPostStack[stackLoc + 2]);
									mdblPostStack[stackLoc] = modCommon.betai(ref arg1, ref arg2, ref arg3);
									break;
								case 78:
									mdblPostStack[stackLoc] = modCommon.bessj0(ref mdblPostStack[stackLoc]);
									break;
								case 79:
									mdblPostStack[stackLoc] = modCommon.bessj1(ref mdblPostStack[stackLoc]);
									break;
								case 80:
									mdblPostStack[stackLoc] = modCommon.bessy0(ref mdblPostStack[stackLoc]);
									break;
								case 81:
									mdblPostStack[stackLoc] = modCommon.bessy1(ref mdblPostStack[stackLoc]);
									break;
								case 82:
									mdblPostStack[stackLoc] = modCommon.bessi0(ref mdblPostStack[stackLoc]);
									break;
								case 83:
									mdblPostStack[stackLoc] = modCommon.bessi1(ref mdblPostStack[stackLoc]);
									break;
								case 84:
									mdblPostStack[stackLoc] = modCommon.bessk0(ref mdblPostStack[stackLoc]);
									break;
								case 85:
									mdblPostStack[stackLoc] = modCommon.bessk1(ref mdblPostStack[stackLoc]);
									break;
								case 86:
									modCommon.airy(ref mdblPostStack[stackLoc], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result1;
									break;
								case 87:
									modCommon.airy(ref mdblPostStack[stackLoc], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result2;
									break;
								case 88:
									modCommon.airy(ref mdblPostStack[stackLoc], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result3;
									break;
								case 89:
									modCommon.airy(ref mdblPostStack[stackLoc], ref result1, ref result2, ref result3, ref result4);
									mdblPostStack[stackLoc] = result4;
									break;
								case 90:
									mdblPostStack[stackLoc] = Math.Floor(mdblPostStack[stackLoc]);
									break;
								case 91:
									mdblPostStack[stackLoc] = Math.Ceiling(mdblPostStack[stackLoc]);
									break;
								default:
									break;
							}
							break;
						case ptFunctionVarUpdate:
							// Stores the current top value in slot Operation without popping it,
							// so the sub-definition's value remains as the result of its own
							// expression.
							mdblFuncStack[pa.Operation] = mdblPostStack[stackLoc];
							break;
						case ptFunctionVarFetch:
							// Pushes a sub-definition's stored value so later expressions can
							// reuse it. The matching update entry must have run earlier in the
							// same pass.
							stackLoc = (short)(stackLoc + 1);
							mdblPostStack[stackLoc] = mdblFuncStack[pa.Operation];
							break;
						default:
							break;
					}
				}
				// The result is whatever sits at stackLoc after the last entry. An empty program
				// leaves stackLoc at 0 and returns slot 0.
				dblResult = mdblPostStack[stackLoc];
				evaluateRet = true;
			}
			catch (Exception ex)
			{
				// The exception is recorded in Err and then cleared at once. The caller only sees
				// false and raises its own generic evaluation error.
				ProjectData.SetProjectError(ex);
				evaluateRet = false;
				ProjectData.ClearProjectError();
			}
			return evaluateRet;
		}

		/// <summary>
		/// Raises the "not defined" error when no valid model is held, and an evaluation error when
		/// Evaluate fails. Otherwise it returns the computed value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public double CalculateValue()
		{
			double functionRet = 0;
			if (mblnIsValidExpression)
			{
				if (!Evaluate(ref functionRet))
				{
					Information.Err().Raise(-2147220962, "DataFitX", "Error evaluating the model", modCommon.DFX_ERR_HELP_FILE, 10030);
				}
			}
			else
			{
				Information.Err().Raise(-2147220969, "DataFitX", "The model has not yet been defined, or the current definition is invalid", modCommon.DFX_ERR_HELP_FILE, 10023);
			}
			return functionRet;
		}

		/// <summary>
		/// Allocates the 10-slot per-function arrays and both model definitions. Every other member
		/// relies on these being non-null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public Expression()
		{
			mdblFuncStack = new double[10];
			mblnLockFunction = new bool[10];
			mblnParsedFunction = new bool[10];
			// EvaluationOver is a module-level flag, so constructing any instance resets and
			// re-sets it for all of them.
			modCommon.EvaluationOver =false;
			if (modLicensing.EvaluationExpired())
			{
				modCommon.EvaluationOver =true;
			}
			// Runs on every construction. The tokenizer reads modCommon.gstrDecimalSep and
			// gstrListSep, which are module-level and shared by every instance.
			modCommon.GetLocaleInformation();
			mblnIsValidExpression = false;
			mblnParseError = false;
			mblnCyclicError = false;
			mblnFuncMissing = false;
			mintNumParameters = 0;
			mmdModelDef = new ModelDefinition();
			mmdModelDefLocal = new ModelDefinition();
			// Every Err.Raise in this class passes DFX_ERR_HELP_FILE, and it is set here to the
			// application directory path.
			modCommon.DFX_ERR_HELP_FILE = new ApplicationBase().Info.DirectoryPath;
			NL = "\r\n";
		}
	}
}
