/*
 * Turns a model definition into a postfix program by recursive descent, while computing the
 * largest evaluation stack it will need and collecting variable names. SetExpressionDefinition
 * resets the shared parser state, splits the definition into the main expression and its
 * sub-definitions, and parses the main one through getvars_eval. It then raises errors from the
 * flags the parse set and sizes the value and stack arrays. getvars_prs walks down the precedence
 * levels to getvars_operand, which handles numbers, parentheses, constants, sub-definitions,
 * functions and variables. Each node appends items through AddPostItem, so operands always come
 * before their operator.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DataFitX3
{
	public partial class Expression
	{
		// depth of IF branches around the token being parsed: a sub-definition first met inside a branch
		// may not run, so there it is computed in place each time instead of being fetched later
		private short mintIfBranchDepth;

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public void SetExpressionDefinition(ModelDefinition ModelDef, InputLocaleEnum InputLocale = InputLocaleEnum.dfxLocaleEnglish)
		{
			modCommon.GetLocaleInformation();
			InitializeModel();
			// Entry 0 of the list is the main expression and entry k holds sub-definition fk; an
			// empty entry 0 means nothing parseable was produced.
			ModelDefToFuncList(ref ModelDef, ref InputLocale, ref mstrFunctionlist);
			if (Operators.CompareString(mstrFunctionlist[0], "", false) == 0)
			{
				Information.Err().Raise(-2147220977, "DataFitX", "Model definition error, invalid model syntax", modCommon.DFX_ERR_HELP_FILE, 10015);
			}

			// The postfix array is 1-based: AddPostItem pre-increments the count from 0, and slot
			// 0 stays unused.
			mpatPostArray = new modCommon.PostArrayType[1];
			mintPostArrayCount = 0;
			mintIfBranchDepth = 0;
			// Lock flags mark sub-definitions that are being parsed, for cycle detection, and
			// parsed flags mark those whose value can be fetched; both must start clear for every
			// new definition.
			for (var k = 0; k <= 9; k++)
			{
				mblnLockFunction[k] = false;
				mblnParsedFunction[k] = false;
			}
			double depth = 0;
			string eqList = "";
			// depth receives the maximum stack depth and eqList the comma-separated variable
			// names; a 0 result from getvars_eval marks a syntax error.
			mblnParseError = getvars_eval(mstrFunctionlist[0], ref depth, ref eqList) == 0;
			// Cycle and missing-reference checks come before the general syntax check, because
			// those cases also set the error code and would otherwise get only the generic
			// message.
			if (mblnCyclicError)
			{
				Information.Err().Raise(-2147220976, "DataFitX", "Model definition error, cyclic expression in model was detected", modCommon.DFX_ERR_HELP_FILE, 10016);
			}
			if (mblnFuncMissing)
			{
				Information.Err().Raise(-2147220975, "DataFitX", "Model definition error, a reference was made to a model sub-definition that was not defined", modCommon.DFX_ERR_HELP_FILE, 10017);
			}
			if (mblnParseError)
			{
				Information.Err().Raise(-2147220977, "DataFitX", "Model definition error, invalid model syntax", modCommon.DFX_ERR_HELP_FILE, 10015);
			}

			mstrVars = new string[1];
			MakeVars(ref eqList, ref mstrVars);
			// mstrVars is used from index 1, so its upper bound is the parameter count and slot 0
			// stays empty.
			mintNumParameters = (short)Information.UBound(mstrVars);
			for (var i = 1; i <= mintNumParameters; i++)
			{
				mColExpParams.Add(ref mstrVars[i]);
			}
			mdblVals = new double[mintNumParameters + 1];
			mdblPostStack = new double[(int)depth + 1];
			// The IF jump table is built only when an IF was parsed, and it is built from the
			// finished postfix array, so it must follow the whole parse.
			if (mblnNeedIfTable)
			{
				modCommon.CreateIfJumpTable(ref mjttIfTable, ref mpatPostArray);
			}
			mblnIsValidExpression = true;
		}

		// Parses one precedence level (1 imp, 2 eqv, 3 xor, 4 or, 5 and, 6 not, 7 comparisons, 8 + -, 9 mod, 10 \,
		// 11 * /, 12 unary minus, 13 ^, 14 operand) into the postfix array. Returns the stack depth it needs.
		private object getvars_prs(ref short level, ref string EqList)
		{
			short next = (short)(level + 1);
			double depth;
			double depth2;
			short op;
			switch (level)
			{
				// NOT recurses at its own level, so "not not x" parses. Its item follows the
				// operand, and as a unary operator it leaves the depth unchanged.
				case 6:
					if (Operators.CompareString(Strings.LCase(mstrEToken), "not", false) == 0)
					{
						getvars_nxt();
						depth = Conversions.ToDouble(getvars_prs(ref level, ref EqList));
						AddPostItem(ptUnary, 2, "not", 0);
						return depth;
					}
					return getvars_prs(ref next, ref EqList);
				// A leading plus is consumed and emits nothing; only a minus adds a unary item.
				case 12:
					if (Operators.CompareString(mstrEToken, "-", false) == 0 | Operators.CompareString(mstrEToken, "+", false) == 0)
					{
						var negate = Operators.CompareString(mstrEToken, "-", false) == 0;
						getvars_nxt();
						depth = Conversions.ToDouble(getvars_prs(ref level, ref EqList));
						if (negate)
						{
							AddPostItem(ptUnary, 1, "-", 0);
						}
						return depth;
					}
					return getvars_prs(ref next, ref EqList);
				// Both sides are parsed at the operand level and the loop folds to the left, so
				// 2^3^2 gives the postfix 2 3 ^ 2 ^, which is (2^3)^2, with depth 2. A minus right
				// after ^ is allowed: 2^-3 emits 2 3 - ^.
				case 13:
					depth = Conversions.ToDouble(getvars_prs(ref next, ref EqList));
					while (mintEError == 0 & Operators.CompareString(mstrEToken, "^", false) == 0)
					{
						getvars_nxt();
						var negate = Operators.CompareString(mstrEToken, "-", false) == 0;
						if (negate)
						{
							getvars_nxt();
						}
						depth2 = Conversions.ToDouble(getvars_prs(ref next, ref EqList));
						if (negate)
						{
							AddPostItem(ptUnary, 1, "-", 0);
						}
						AddPostItem(ptBinary, 1, "^", 0);
						depth = Math.Max(depth, depth2 + 1);
					}
					return depth;
				case 14:
					return getvars_operand(ref EqList);
				// At the binary levels the left value stays on the stack while the right side
				// runs, so the depth is max(left, right+1). For a+b*c, b*c needs 2, so the sum
				// needs max(1, 3) = 3.
				default:
					depth = Conversions.ToDouble(getvars_prs(ref next, ref EqList));
					op = BinaryOperation(level, Strings.LCase(mstrEToken));
					while (mintEError == 0 & op != 0)
					{
						getvars_nxt();
						depth2 = Conversions.ToDouble(getvars_prs(ref next, ref EqList));
						AddPostItem(ptBinary, op, "", 0);
						depth = Math.Max(depth, depth2 + 1);
						op = BinaryOperation(level, Strings.LCase(mstrEToken));
					}
					return depth;
			}
		}

		/// <summary>
		/// Returns the operation code of a binary operator that is valid at this level, or 0 to end
		/// the operator loop; levels handled by their own cases always get 0.
		/// </summary>
		private static short BinaryOperation(short level, string token)
		{
			switch (level)
			{
				case 1: return (short)(token == "imp" ? 18 : 0);
				case 2: return (short)(token == "eqv" ? 17 : 0);
				case 3: return (short)(token == "xor" ? 16 : 0);
				case 4: return (short)(token == "or" ? 15 : 0);
				case 5: return (short)(token == "and" ? 14 : 0);
				case 7:
					switch (token)
					{
						case "=": return 8;
						case "<": return 9;
						case ">": return 10;
						case "<>": return 11;
						case "<=": return 12;
						case ">=": return 13;
					}
					return 0;
				case 8: return (short)(token == "+" ? 2 : token == "-" ? 3 : 0);
				case 9: return (short)(token == "mod" ? 7 : 0);
				case 10: return (short)(token == "\\" ? 6 : 0);
				case 11: return (short)(token == "*" ? 4 : token == "/" ? 5 : 0);
			}
			return 0;
		}

		private double getvars_operand(ref string EqList)
		{
			// The token text is taken before getvars_nxt advances, because the item is emitted
			// after that call.
			string spelling = mstrESpelling;
			string strValue = "";
			short top = 1;
			double depth;
			if (Operators.CompareString(mstrEToken, "num", false) == 0)
			{
				getvars_nxt();
				double number;
				// Numbers follow the current culture's decimal separator. A failed parse sets the
				// error but still emits the item, with value 0.
				if (!double.TryParse(spelling, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out number))
				{
					mintEError = -1;
				}
				AddPostItem(ptOperand, 0, spelling, number);
				return 1;
			}
			// A parenthesized expression restarts at level 1, so any operator may appear inside
			// it.
			if (Operators.CompareString(mstrEToken, "(", false) == 0)
			{
				getvars_nxt();
				depth = Conversions.ToDouble(getvars_prs(ref top, ref EqList));
				string close = ")";
				getvars_match(ref close);
				return depth;
			}
			if (Operators.CompareString(mstrEToken, "id", false) != 0)
			{
				mintEError = -1;
				return 1;
			}
			getvars_nxt();
			string name = Strings.LCase(spelling);
			// A name is tried as a constant, then as a sub-definition, then as a function, and
			// only the rest become variables, so a name that matches an earlier test is never a
			// parameter.
			if (IsConstant(ref spelling, ref strValue))
			{
				AddPostItem(ptOperand, 0, name, Conversions.ToDouble(strValue));
				return 1;
			}
			if (modCommon.IsSubFunction(ref spelling))
			{
				// The digits after the first character give the sub-definition index; for example
				// "f3" gives 3.
				return getvars_subdefinition((short)Conversions.ToInteger(Strings.Mid(name, 2)), ref EqList);
			}
			if (modCommon.IsFunction(ref spelling))
			{
				return getvars_function(name, ref EqList);
			}
			// Variables keep their original spelling and are appended once per occurrence, so
			// EqList may repeat a name.
			AddPostItem(ptVariable, 0, spelling, 0);
			EqList = EqList + spelling + ",";
			return 1;
		}

		private double getvars_function(string name, ref string EqList)
		{
			string open = "(";
			string close = ")";
			short top = 1;
			double depth = 0;
			double argDepth;
			// An opening parenthesis is required right after a function name.
			getvars_match(ref open);
			if (Operators.CompareString(name, "if", false) == 0)
			{
				// condition, if, true branch, endtrue, false branch, endif (see modCommon.CreateIfJumpTable)
				mblnNeedIfTable = true;
				depth = Conversions.ToDouble(getvars_prs(ref top, ref EqList));
				getvars_match(ref modCommon.gstrListSep);
				AddPostItem(ptFunction, 45, "if", 0);
				// The branch counter stays raised through both the true and the false branch.
				mintIfBranchDepth = (short)(mintIfBranchDepth + 1);
				depth = Math.Max(depth, Conversions.ToDouble(getvars_prs(ref top, ref EqList)));
				getvars_match(ref modCommon.gstrListSep);
				AddPostItem(ptFunction, 46, "endtrue", 0);
				depth = Math.Max(depth, Conversions.ToDouble(getvars_prs(ref top, ref EqList)));
				mintIfBranchDepth = (short)(mintIfBranchDepth - 1);
				AddPostItem(ptFunction, 47, "endif", 0);
				getvars_match(ref close);
				// The depth is the largest of the three parts rather than a sum, since the
				// condition is parsed alone before the if marker and each branch after it.
				return depth;
			}
			short operation = 0;
			short args = 1;
			FunctionCode(name, ref operation, ref args);
			// Argument i is evaluated while the i-1 earlier results sit on the stack, hence
			// argDepth+i-1; max(a, b*c) needs max(1, 2+1) = 3. The function item follows its
			// arguments.
			for (var i = 1; i <= args; i++)
			{
				if (i > 1)
				{
					getvars_match(ref modCommon.gstrListSep);
				}
				argDepth = Conversions.ToDouble(getvars_prs(ref top, ref EqList));
				depth = Math.Max(depth, argDepth + i - 1);
			}
			getvars_match(ref close);
			AddPostItem(ptFunction, operation, name, 0);
			return depth;
		}

		private double getvars_subdefinition(short k, ref string EqList)
		{
			string name = "f" + Conversions.ToString(k);
			// An index past the end of the list, or an empty entry, marks a missing
			// sub-definition. Like the cycle case, it returns depth 1 so that parsing continues
			// and SetExpressionDefinition reports the error.
			if (k >= mstrFunctionlist.Length || Operators.CompareString(mstrFunctionlist[k], "", false) == 0)
			{
				mblnFuncMissing = true;
				mintEError = -1;
				return 1;
			}
			// A locked entry is still being parsed higher up the recursion, so reaching it again
			// means fk refers to itself, either directly or through other sub-definitions.
			if (mblnLockFunction[k])
			{
				mblnCyclicError = true;
				mintEError = -1;
				return 1;
			}
			// Once fk has been parsed outside any IF branch, later uses only fetch the stored
			// value, which needs one stack slot.
			if (mblnParsedFunction[k])
			{
				AddPostItem(ptFunctionVarFetch, k, name, 0);
				return 1;
			}

			// parse the sub-definition in place; its value stays on the stack and is kept for later fetches
			var input = mstrEInput;
			var token = mstrEToken;
			var spelling = mstrESpelling;
			var error = mintEError;
			double depth = 0;
			// The lock is released after the nested parse whether or not it succeeded.
			mblnLockFunction[k] = true;
			var ok = getvars_eval(mstrFunctionlist[k], ref depth, ref EqList);
			mblnLockFunction[k] = false;
			// getvars_eval reuses the shared tokenizer fields, so the saved values are restored
			// here to resume the outer expression where it stopped.
			mstrEInput = input;
			mstrEToken = token;
			mstrESpelling = spelling;
			// A failed nested parse forces the error; otherwise the outer error state from before
			// the call is kept.
			mintEError = (short)(ok == 0 ? -1 : error);
			// The update item follows the nested postfix, so it sees the sub-definition's value on
			// the stack.
			AddPostItem(ptFunctionVarUpdate, k, name, 0);
			if (mintIfBranchDepth == 0)
			{
				mblnParsedFunction[k] = true;
			}
			return depth;
		}

		private void AddPostItem(short OperationType, short Operation, string StringExpression, double NumericExpression)
		{
			// The array grows by one per item, and items are written at indexes 1..count.
			mintPostArrayCount = (short)(mintPostArrayCount + 1);
			Array.Resize(ref mpatPostArray, mintPostArrayCount + 1);
			mpatPostArray[mintPostArrayCount].OperationType = OperationType;
			mpatPostArray[mintPostArrayCount].Operation = Operation;
			mpatPostArray[mintPostArrayCount].StringExpression = StringExpression;
			mpatPostArray[mintPostArrayCount].NumericExpression = NumericExpression;
		}

		// operation code of each function in Evaluate, and its number of arguments
		private static void FunctionCode(string name, ref short operation, ref short args)
		{
			// Codes follow each name's position in its array, so inserting or reordering a name
			// shifts every code after it. One-argument names get 1..44, two-argument names 48..73,
			// three-argument names 74..77 and the last group 78..91, while 45..47 are the IF
			// markers. For example, "beta" is index 2 of twoArgs, which gives code 50 with two
			// arguments.
			string[] oneArg = { "abs", "exp", "fix", "int", "fract", "log", "ln", "log10", "rnd", "sgn", "sqr", "cos", "sin", "tan", "arcsin", "arccos", "arctan", "sec", "cosec", "cotan", "arcsec", "arccosec", "arccotan", "hsin", "hcos", "htan", "hsec", "hcosec", "hcotan", "harcsin", "harccos", "harctan", "harcsec", "harccosec", "harccotan", "rtod", "dtor", "erf", "erfc", "fact", "factln", "gamma", "gammaln", "psi" };
			string[] twoArgs = { "igamma", "igammac", "beta", "poisson", "student", "chi2", "chi2c", "jn", "yn", "in", "kn", "jnu", "ynu", "djnu", "dynu", "inu", "knu", "dinu", "dknu", "sphjn", "sphyn", "dsphjn", "dsphyn", "max", "min", "mag" };
			string[] threeArgs = { "legendre", "binomial", "ibeta", "fdist" };
			string[] lastOneArg = { "j0", "j1", "y0", "y1", "i0", "i1", "k0", "k1", "airya", "airyb", "dairya", "dairyb", "floor", "ceil" };
			int i;
			if ((i = Array.IndexOf(oneArg, name)) >= 0)
			{
				operation = (short)(i + 1);
				args = 1;
			}
			else if ((i = Array.IndexOf(twoArgs, name)) >= 0)
			{
				operation = (short)(i + 48);
				args = 2;
			}
			else if ((i = Array.IndexOf(threeArgs, name)) >= 0)
			{
				operation = (short)(i + 74);
				args = 3;
			}
			else
			{
				operation = (short)(Array.IndexOf(lastOneArg, name) + 78);
				args = 1;
			}
		}
	}
}
