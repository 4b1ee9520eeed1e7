/*
 * Keeps the dates behind an evaluation period, stored encrypted as MM/dd/yyyy text either in two
 * registry values under the current user or in two records of a file beside the assembly.
 * GetDLLVersions seeds the registry on first run. Either dfxGetRegistrySettings or
 * dfxGetFileSettings then decrypts the stored strings into the shared LastRunDate and ExpireDate
 * fields. dfxIsValidDayCount judges the period from those fields, so one of the loaders must run
 * before it. Every string passes through encryptString and decryptString, which apply DES with
 * mSecurityKey.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DataFitX3
{
	[StandardModule]
	internal sealed class modLicensing
	{
		/// <summary>
		/// Derived, not stored: the loaders add 2750 days to the decrypted base date, and
		/// dfxIsValidDayCount compares it with the current time.
		/// </summary>
		private static DateTime ExpireDate;
		private static string RegExpire;
		/// <summary>
		/// Left at DateTime.MinValue until a loader succeeds; in that case dfxIsValidDayCount sees
		/// a huge day count and returns false.
		/// </summary>
		private static DateTime LastRunDate;
		private static string RegLastRun;
		/// <summary>
		/// Msg, Style, Title and Response are shared with DisplayDialog; its parameter Msg hides
		/// the field Msg.
		/// </summary>
		private static string Msg;
		private static long Style;
		private static string Title;
		private static long Response;

        /// <summary>
        /// Passed as the key to both Encrypt and Decrypt, and only its first 8 characters are used.
        /// </summary>
        private static string mSecurityKey ="YOUR_SECURITY_KEY";

        /// <summary>
        /// Writes the demo pair only when both registry values are absent, so an existing pair is
        /// never overwritten. Any registry failure is swallowed and nothing is reported to the
        /// caller.
        /// </summary>
        public static void GetDLLVersions()
		{
			
			string iLastrun;
			string iExpiration;
			
			//Get the registry settings behind the demo
			//if they do not exist for any reason then
			//create a set for a demo version
			try
			{
				//Retrieve the registry setup
				iLastrun = Conversions.ToString(My.MyProject.Computer.Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\Cytedor Engineering\\DataFitX\\3.0", "classid1", null));
				iExpiration = Conversions.ToString(My.MyProject.Computer.Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\Cytedor Engineering\\DataFitX\\3.0", "classid0", null));
				
				//If both parameters are blank create a demo setup
				if(iLastrun == null & iExpiration == null)
				{
                    //Get the current system time
                    DateTime myTime = DateAndTime.Now; 
                    
					// The last-run value is written as two days before now, so a fresh install
					// starts with a day count of 2.
					myTime = myTime.AddDays(-2);
					string myMonth = myTime.ToString("MM");
					string myDay = myTime.ToString("dd"); 
					string myYear = myTime.ToString("yyyy");
					string myDate = myMonth + "/" + myDay + "/" + myYear;
					My.MyProject.Computer.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Cytedor Engineering\\DataFitX\\3.0", "classid1", encryptString(myDate));
					
					//Set the Expiration setting
                    myTime = DateAndTime.Now;
					// 2720 days back plus the 2750 days the loaders add puts ExpireDate 30 days
					// ahead of the seeding day, inside the check's range of 1 to 34 days.
					myTime = myTime.AddDays(-2720);
					myMonth = myTime.ToString("MM");
                    myDay = myTime.ToString("dd");
                    myYear = myTime.ToString("yyyy");
                    myDate = myMonth + "/" + myDay + "/" + myYear;
                    My.MyProject.Computer.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Cytedor Engineering\\DataFitX\\3.0", "classid0", encryptString(myDate));
					
				}

				
			}
			catch(Exception s2)
			{
				//Demo version does not exist yet and cannot be created
				ProjectData.SetProjectError(s2);
                ProjectData.ClearProjectError();
			}

		}

		/// <summary>
		/// Shows Msg in a message box with the evaluation title and keeps the button result in the
		/// shared Response field.
		/// </summary>
		public static void DisplayDialog(string Msg)
		{
            Title = "DataFitX Evaluation";
			
			Style = 64; //Information - Number 16 being critical with 48 being warning
			// The checked cast throws OverflowException if Style ever holds a value outside the
			// int range.
			Response = (int)Interaction.MsgBox(Msg, (MsgBoxStyle)checked((int)Style), Title);
		
		}

        /// <summary>
        /// Returns false on every call, without reading the stored dates.
        /// </summary>
        public static bool EvaluationExpired()
		{
			bool Valid = false;
			return Valid;
        }
        /// <summary>
        /// Returns true only when both registry values exist and both parse; any missing value or
        /// parse failure gives false and leaves the date fields partly or wholly unchanged.
        /// </summary>
        public static bool dfxGetRegistrySettings()
		{


			// These locals hide the static fields of the same names, so the raw registry strings
			// are not kept after the call.
			string RegLastRun;
			string RegExpire;
			string DayStr;
			string MonthStr;
			string YearStr;
			int IdxStart;
			string Sg;


            try
            {
				
				// classid1 holds the last-run date even though it is read into a variable named
				// RegExpire; this matches how GetDLLVersions writes the pair.
				RegExpire = Conversions.ToString(My.MyProject.Computer.Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\Cytedor Engineering\\DataFitX\\3.0", "classid1", null));
				if(RegExpire == null)
                {
					return false;
                }
                else
                {
					Sg = decryptString(RegExpire);
                    // InStr is 1-based, so for "MM/dd/yyyy" it gives 3: Left keeps 2 characters
                    // for the month, and Right keeps the last 7, "dd/yyyy". If no slash is found,
                    // InStr gives 0, Left gets -1 and throws, and the catch returns false.
                    IdxStart = (int)Strings.InStr(1, Sg, "/", CompareMethod.Binary);
                    MonthStr = Strings.Left(Sg, (IdxStart - 1));
                    Sg = Strings.Right(Sg, (Strings.Len(Sg) - IdxStart));
                    IdxStart = (int)Strings.InStr(1, Sg, "/", CompareMethod.Binary);
                    DayStr = Strings.Left(Sg, (IdxStart - 1));
                    Sg = Strings.Right(Sg, (Strings.Len(Sg) - IdxStart));
					YearStr = Sg;
                    LastRunDate = ConvertDateToUserLocale(DayStr, MonthStr, YearStr);
                }
					
				// classid0 holds the base of the expiry date, which is shifted by 2750 days below.
				RegLastRun = Conversions.ToString(My.MyProject.Computer.Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\Cytedor Engineering\\DataFitX\\3.0", "classid0", null));
                if (RegLastRun == null)
                {
                    return false;
                }
                else
                {
                    Sg = decryptString(RegLastRun);
                    IdxStart = (int)Strings.InStr(1, Sg, "/", CompareMethod.Binary);
                    MonthStr = Strings.Left(Sg, (IdxStart - 1));
                    Sg = Strings.Right(Sg, (Strings.Len(Sg) - IdxStart));
                    IdxStart = (int)Strings.InStr(1, Sg, "/", CompareMethod.Binary);
                    DayStr = Strings.Left(Sg, (IdxStart - 1));
                    Sg = Strings.Right(Sg, (Strings.Len(Sg) - IdxStart));
                    YearStr = Sg;
                    ExpireDate = ConvertDateToUserLocale(DayStr, MonthStr, YearStr);
                    ExpireDate = ExpireDate.AddDays(2750);
                }
            }
            catch(Exception s2)
            {
				//Failed to read registry
				ProjectData.SetProjectError(s2);
				ProjectData.ClearProjectError();
				return false;
            }

			
            return true;
		}

		/// <summary>
		/// Builds the date from the numeric parts alone, so the current culture's date format plays
		/// no part. It throws on non-numeric text or an impossible day or month, which the callers
		/// catch.
		/// </summary>
		public static DateTime ConvertDateToUserLocale(string DayStr, string MonthStr, string YearStr)
		{
			
			var TmpDt = new DateTime(Conversions.ToInteger(YearStr), Conversions.ToInteger(MonthStr), Conversions.ToInteger(DayStr));
			DateTime ConvertDateToUserLocale = TmpDt;
			return ConvertDateToUserLocale;
		}

        /// <summary>
        /// Requires both windows: between 0 and 34 days since LastRunDate, and between 1 and 34
        /// days until ExpireDate. With fresh seeding both counts are 2 and 30, so it returns true.
        /// Thirty days later the second count reaches 0 and it returns false.
        /// </summary>
        public static bool dfxIsValidDayCount()
        {
			long DateDiff;
			DateTime mDate;

            try
            {
                mDate = DateAndTime.Now;
				//Get the number of days between the registry last run date and the present time
				DateDiff = (long)DateAndTime.DateDiff(DateInterval.Day, LastRunDate, mDate, FirstDayOfWeek.Sunday,FirstWeekOfYear.Jan1);
				
				//Has 35 days gone past on the last run date
				//If > 35 then the evaluation period ahs expired
                if(DateDiff < 0 | DateDiff >= 35)
                {
					// A negative count means the clock now reads earlier than the stored last run.
					return false;
                }

				//Are there between 1 and 34 days left before the expired date
                
				DateDiff = (long)DateAndTime.DateDiff(DateInterval.Day, DateAndTime.Now, ExpireDate, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                // Zero or fewer days means the expiry date has been reached; 35 or more is outside
                // the range the seeding can produce.
                if (DateDiff <= 0 | DateDiff >= 35)
                {
                    return false;
                }
                
            } catch(Exception s2)
            {
				ProjectData.SetProjectError(s2);
                ProjectData.ClearProjectError();
                return false;
            }
                     
            
			return true;
		}

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] public static bool dfxGetFileSettings()
		{
			string Path;
			int F = 0;
			string DayStr;
			string MonthStr;
			string YearStr;
			int IdxStart;
			string Sg;


            try
            {
				//Retrieve the settings file
				Path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase.Replace("file:///",""));
				Path = Path + "\\dfxdemo.lic";
				F = FileSystem.FreeFile();
				FileSystem.FileOpen(F, Path, OpenMode.Input, OpenAccess.Default, OpenShare.Default, -1);
				RegExpire = "";
				// The file's order is the reverse of the registry: the first record is the expiry
				// base and the second is the last-run date.
				FileSystem.Input(F, ref RegExpire);
				
				//If the file did not contain a registry setting then default
				//to a generic evaluation mode
				if(Operators.CompareString(RegExpire, "", false) == 0)
				{
					FileSystem.FileClose(new[] { F });
					return false;
                }else
                {
					//Retrieve the expiration date from the file
					Sg = decryptString(RegExpire);
                    IdxStart = (int)Strings.InStr(1, Sg, "/", CompareMethod.Binary);
                    MonthStr = Strings.Left(Sg, (IdxStart - 1));
                    Sg = Strings.Right(Sg, (Strings.Len(Sg) - IdxStart));
                    IdxStart = (int)Strings.InStr(1, Sg, "/", CompareMethod.Binary);
                    DayStr = Strings.Left(Sg, (IdxStart - 1));
                    Sg = Strings.Right(Sg, (Strings.Len(Sg) - IdxStart));
                    YearStr = Sg;
                    //Get the evaluation expiration date from the file
                    ExpireDate = ConvertDateToUserLocale(DayStr, MonthStr, YearStr);
                    // The same 2750-day shift as the registry path, so both sources yield the same
                    // ExpireDate from the same base.
                    ExpireDate = ExpireDate.AddDays(2750);
                }

                RegLastRun = "";
                FileSystem.Input(F, ref RegLastRun);

                //If the file did not contain a registry setting then default
                //to a generic evaluation mode
                if (Operators.CompareString(RegLastRun, "", false) == 0)
                {
                    FileSystem.FileClose(new[] { F });
                    return false;
                }
                else
                {
                    //Retrieve the LastRun Date from the file
                    Sg = decryptString(RegLastRun);
                    IdxStart = (int)Strings.InStr(1, Sg, "/", CompareMethod.Binary);
                    MonthStr = Strings.Left(Sg, (IdxStart - 1));
                    Sg = Strings.Right(Sg, (Strings.Len(Sg) - IdxStart));
                    IdxStart = (int)Strings.InStr(1, Sg, "/", CompareMethod.Binary);
                    DayStr = Strings.Left(Sg, (IdxStart - 1));
                    Sg = Strings.Right(Sg, (Strings.Len(Sg) - IdxStart));
                    YearStr = Sg;
                    //Get the last run date from the file
                    LastRunDate = ConvertDateToUserLocale(DayStr, MonthStr, YearStr);
                }
				// The file is closed on every return path, including the catch below, so the file
				// number from FreeFile is released.
				FileSystem.FileClose(new[] { F });
            }
            catch(Exception s2)
            {
				//Cannot find the file
				ProjectData.SetProjectError(s2);
				FileSystem.FileClose(new[] { F });
                ProjectData.ClearProjectError();
				return false;
            }

			return true;
		}
		
        //****************************************
        //Encrypt string
        //Parms: strText: Text string to be encrypted
        //       strEncrKey: Encryption key
        //****************************************
        
        private static string Encrypt(string strText, string strEncrKey)
		{
			// On any failure txt takes the exception message, so callers receive that text in
			// place of ciphertext.
			string txt = "";
            byte[] byKey = {};
            // Decrypt uses the same fixed 8-byte IV; the two must match for round trips to
            // succeed.
            byte[] IV = {0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF};
            CryptoStream cs;

            try
            {
				//Encrytion routine
                byKey = System.Text.Encoding.UTF8.GetBytes(Strings.Left(strEncrKey, 8));
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] inputByteArray = System.Text.Encoding.UTF8.GetBytes(strText);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                cs = new CryptoStream(ms, des.CreateEncryptor(byKey, IV), CryptoStreamMode.Write);
                
				cs.Write(inputByteArray, 0, inputByteArray.Length);
                // Writes the last padded block; without it ms would lack the final block and the
                // ciphertext would be cut short.
                cs.FlushFinalBlock();
                
				//Return the string
                txt = Convert.ToBase64String(ms.ToArray());
                
				
            }
			
            catch(Exception s2)
            {
				ProjectData.SetProjectError(s2);
				Exception e = s2;
                txt = e.Message;
                
				ProjectData.ClearProjectError();
            }
			

			return txt;
        }
        
        
        //****************************************
        //Decrypt string
        //Parms: strText: Text string to be decrypted
        //       sDecrKey: Encryption key
        //****************************************

        private static string Decrypt(string strText, string sDecrKey)
		{
			string txt = "";
            byte[] byKey = {};
            byte[] IV = {0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF};
            // This allocation is replaced by the Base64 decode; non-Base64 input throws there and
            // yields the message text.
            byte[] inputByteArray = new byte[strText.Length + 1];
            CryptoStream cs;
            Encoding encoding;

            try
            {
                byKey = System.Text.Encoding.UTF8.GetBytes(Strings.Left(sDecrKey, 8));
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                inputByteArray = Convert.FromBase64String(strText);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                cs = new CryptoStream(ms, des.CreateDecryptor(byKey, IV), CryptoStreamMode.Write);
               
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();
                //treat result as a string
                encoding = Encoding.UTF8;
                // UTF-8 decoding mirrors the UTF-8 encoding in Encrypt, so a round trip returns
                // the original MM/dd/yyyy text.
                txt = encoding.GetString(ms.ToArray());
                
				
            }
            catch (Exception s2)
            {
				ProjectData.SetProjectError(s2);
				Exception e = s2;
                txt = e.Message;
               
				ProjectData.ClearProjectError();
            }

            return txt;

        }
        
        /// <summary>
        /// Encrypts with the module key and returns Base64 text, or an exception message on
        /// failure.
        /// </summary>
        public static string encryptString(string strtext)
		{
			string encryptString = Encrypt(strtext, mSecurityKey);

			return encryptString;
		}

		/// <summary>
		/// A wrong key or tampered text usually fails the padding check, and the returned message
		/// then breaks the date parsing in the loaders.
		/// </summary>
		public static string decryptString(string strtext)
		{
			string decryptString = Decrypt(strtext, mSecurityKey);
			return decryptString;
		}

        

	}
}
