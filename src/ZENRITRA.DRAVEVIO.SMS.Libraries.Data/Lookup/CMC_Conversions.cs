using System;
using System.Linq;
using System.Data.SqlClient;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.DataAccess;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Data.LookupBridge;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup
{
    /// <summary>
    /// This is the class that will run all of the LookUp CMC_Conversions
    /// </summary>
    public class CMC_Conversions : LookupDBAccess
    {
        /// <summary>
        /// Returned by TableName and IdColumnName. This table's key column is simply "ID".
        /// </summary>
        private const string TABLE = "RO_CMC_Conversions";
        private const string ID_COL = "ID";

        /// <summary>
        /// Creates an instance with no key, leaving all setup to the base constructor.
        /// </summary>
        public CMC_Conversions()
            : base()
        { }

        /// <summary>
        /// Passes the key and the name "CMC_Conversions" to the base, the same pattern CMC and
        /// Component follow with their own names.
        /// </summary>
        public CMC_Conversions(int iID) : base(iID, "CMC_Conversions") { }


        /// <summary>	
        /// Abstract method implementation of IdColumnName property.
        /// </summary>
        /// <version>1.0.0</version>
        /// <keywords>RO_CMC_Cconversions</keywords>
        /// <history>Date Information</history>
        protected override string IdColumnName
        {
            get { return ID_COL; }
        }

        /// <summary>	
        /// Abstract method implementation of TableName property.
        /// </summary>
        /// <version>1.0.0</version>
        /// <keywords>RO_CMC_Cconversions</keywords>
        /// <history>Date Information</history>
        protected override string TableName
        {
            get { return TABLE; }
        }

        /// <summary>	
        /// Get the value for the CompNew column.
        /// </summary>
        /// <returns> a double value for compnew.</returns>
        /// <version>1.0.0</version>
        /// <keywords>RO_CMC_Cconversions</keywords>
        /// <history>Date Information</history>
        public double Compnew
        {
            get { return Convert.ToDouble(this["compnew"]); }
        }

        /// <summary>	
        /// Get the value for the CompOld column.
        /// </summary>
        /// <returns> a double value for compold.</returns>
        /// <version>1.0.0</version>
        /// <keywords>RO_CMC_Cconversions</keywords>
        /// <history>Date Information</history>
        public double Compold
        {
            // Pairs with Compnew. The class does no arithmetic between the two and leaves any
            // comparison to callers.
            get { return Convert.ToDouble(this["compold"]); }
        }

        /// <summary>	
        /// Get the value for the CTypeNew column.
        /// </summary>
        /// <returns> a double value for ctypenew.</returns>
        /// <version>1.0.0</version>
        /// <keywords>RO_CMC_Cconversions</keywords>
        /// <history>Date Information</history>
        public double Ctypenew
        {
            // Converted on each read, like the other columns. Ctypeold holds the matching old
            // value.
            get { return Convert.ToDouble(this["ctypenew"]); }
        }

        /// <summary>	
        /// Get the value for the CTypeOld column.
        /// </summary>
        /// <returns> a double value for ctypeold.</returns>
        /// <version>1.0.0</version>
        /// <keywords>RO_CMC_Cconversions</keywords>
        /// <history>Date Information</history>
        public double Ctypeold
        {
            get { return Convert.ToDouble(this["ctypeold"]); }
        }

        /// <summary>	
        /// Get the value for the MatNew column.
        /// </summary>
        /// <returns> a double value for matnew.</returns>
        /// <version>1.0.0</version>
        /// <keywords>RO_CMC_Cconversions</keywords>
        /// <history>Date Information</history>
        public double Matnew
        {
            // Matnew and Matold form another old/new pair, read the same way as the comp pair.
            get { return Convert.ToDouble(this["matnew"]); }
        }

        /// <summary>	
        /// Get the value for the MatOld column.
        /// </summary>
        /// <returns> a double value for matold.</returns>
        /// <version>1.0.0</version>
        /// <keywords>RO_CMC_Cconversions</keywords>
        /// <history>Date Information</history>
        public double Matold
        {
            get { return Convert.ToDouble(this["matold"]); }
        }

        /// <summary>	
        /// Get the value for the SysNew column.
        /// </summary>
        /// <returns> a double value for sysnew.</returns>
        /// <version>1.0.0</version>
        /// <keywords>RO_CMC_Cconversions</keywords>
        /// <history>Date Information</history>
        public double Sysnew
        {
            // Sysnew and Sysold complete the four pairs, again as doubles.
            get { return Convert.ToDouble(this["sysnew"]); }
        }

        /// <summary>	
        /// Get the value for the SysOld column.
        /// </summary>
        /// <returns> a double value for sysold.</returns>
        /// <version>1.0.0</version>
        /// <keywords>RO_CMC_Cconversions</keywords>
        /// <history>Date Information</history>
        public double Sysold
        {
            get { return Convert.ToDouble(this["sysold"]); }
        }
    }
}
