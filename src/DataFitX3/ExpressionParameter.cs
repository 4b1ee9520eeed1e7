/*
 * Holds one named variable of a parsed expression. Only code in the same assembly sets the name,
 * while callers can read the name and read or write the numeric value.
 */
using System.Runtime.InteropServices;

namespace DataFitX3
{
	[ProgId("ExpressionParameter_NET.ExpressionParameter")]
	public class ExpressionParameter
	{
		
		private string mstrName;
		private double mdblValue;
		
		
		//Name Read Only Property
		public string Name
		{
			get
			{

				return mstrName;
			}
		}
		
		//SetName Method
		internal void SetName(string Value)
		{
			mstrName = Value;
		}
		
		//Value Read/Write Property
		public double Value
		{
			get
			{
				return mdblValue;
			}
			set
			{
				mdblValue = value;
			}
		}

		//class constructor
		internal ExpressionParameter()
		{
		}
	}
}
