/*
 * Keeps the variables of an expression in a Visual Basic Collection, so each item can be reached
 * by its position (starting at 1) or by its name as key. Only code in the same assembly can add or
 * remove items; outside callers get the count, the indexer and enumeration. Failures in Count or
 * the indexer are raised again as VB errors with fixed numbers and a help context from modCommon.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace DataFitX3
{
	[ProgId("ExpressionParameters_NET.ExpressionParameters")]
	public class ExpressionParameters: IEnumerable
	{
		
		//local variable to hold collection
		private Collection mCol;
        /// <summary>
        /// Creates a parameter whose value starts at 0 and stores it under sKey. An empty key
        /// stores it without a key, so it can only be reached by position. A duplicate non-empty
        /// key makes Collection.Add throw, and nothing is stored.
        /// </summary>
        internal ExpressionParameter Add(ref string sKey)
		{
			
			//create a new object
			var objNewMember = new ExpressionParameter();
			
			//set the properties passed into the method
			objNewMember.SetName(sKey);
			objNewMember.Value = 0;
			
			if(Strings.Len(sKey) == 0)
			{
				mCol.Add(objNewMember, null, null, null);
			}
			else
			{
				mCol.Add(objNewMember, sKey, null, null);
			}
			
			
			//return the object created
			ExpressionParameter Add = objNewMember;
			objNewMember = null;
			return Add;
		}
		
		
		//Count Read Only Property
		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] get
			{
                int Count = default;
				try
				{
					Count = mCol.Count;
					
				}
				catch (Exception s2)
				{
					ProjectData.SetProjectError(s2);
					Information.Err().Raise(Constants.vbObjectError + 513,"DataFitX","General Error: " + Information.Err().Description, modCommon.DFX_ERR_HELP_FILE, 10001);
                    ProjectData.ClearProjectError();
				}
				
				return Count;
			}
		}
		
		
		//Item Read Only Property
		public ExpressionParameter this[object ParameterIndex]
		{
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] get
			{
                ExpressionParameter Item = default;
				try
				{
					// ParameterIndex may be a position or a key string, and Collection key lookup
					// ignores case. Any failed lookup, such as index 0 or an unknown name, is
					// raised again as error 10002 with its own message.
					Item = (ExpressionParameter) mCol[RuntimeHelpers.GetObjectValue(ParameterIndex)];
				}
				catch (Exception s2)
				{
					ProjectData.SetProjectError(s2);
					Information.Err().Raise(Constants.vbObjectError + 514,"DataFitX", "Invalid key or index", modCommon.DFX_ERR_HELP_FILE, 10002);
                    ProjectData.ClearProjectError();
				}
				
				return Item;
			}
		}
		
		
		//NewEnum Read Only Property
		public IEnumerator GetEnumerator()
		{
			return mCol.GetEnumerator();
		}
		
		//Remove Method
		internal void Remove(ref object vntIndexKey)
		{
			//used when removing an element from the collection
			//vntIndexKey contains either the Index or Key, which is why
			//it is declared as a Variant
			//Syntax: Collection.Remove(xyz)
			
			object[] Args = new object[] {RuntimeHelpers.GetObjectValue(vntIndexKey)};
			bool[] CopyBack = new bool[] {true};
			// The call is late-bound with copy-back enabled. Collection.Remove therefore chooses
			// position or key from the runtime type of the boxed argument, and any value written
			// back lands in vntIndexKey.
			NewLateBinding.LateCall(mCol, null, "Remove", Args, null, null, CopyBack, true);
			if(CopyBack[0] == true)
			{
				vntIndexKey = RuntimeHelpers.GetObjectValue(Args[0]);
			}
		}
		
		//RemoveAll Method
		internal void RemoveAll()
		{
			//used when removing an element from the collection
            //the current item is always the first one, since we are iterating through the collection.
			//Syntax: Collection.Remove(xyz)
			
			foreach (ExpressionParameter objExParm in mCol)
			{
				// Always removes position 1, the current head, so each pass shortens the
				// collection from the front until it is empty.
				mCol.Remove(1);
			}
			
		}
		
		//class constructor
		internal ExpressionParameters()
		{
			mCol = new Microsoft.VisualBasic.Collection();
		}
	}
}
