/*
 * Holds engine settings parsed from a list of name/value configuration rows, and derives fiscal
 * years from the configured fiscal start date. Every setting is parsed once in the constructor, so
 * later reads of the public fields do no work.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers
{
    public class ConfigurationManager
    {
        private List<Configuration> _configurations = null;

        /// <summary>
        /// The FiscalStartDate, UseUniformat and AutoCreateCritical rows are required, because
        /// First throws InvalidOperationException when one is missing. Each flag accepts "true" or
        /// "false", or else an integer in which any nonzero value means true, so "1" gives true and
        /// "0" gives false.
        /// </summary>
        public ConfigurationManager(List<Configuration> configs)
        {
            _configurations = configs;
            FiscalStartDate = DateTime.Parse(configs.First(c => c.ConfigName == "FiscalStartDate").ConfigValue);
            UseUniformat = Boolean.TryParse(configs.First(c => c.ConfigName == "UseUniformat").ConfigValue, out UseUniformat) ? UseUniformat : Convert.ToBoolean(Int32.Parse(configs.First(c => c.ConfigName == "UseUniformat").ConfigValue));
            AutoCreateCritical = Boolean.TryParse(configs.First(c => c.ConfigName == "AutoCreateCritical").ConfigValue, out AutoCreateCritical) ? AutoCreateCritical : Convert.ToBoolean(Int32.Parse(configs.First(c => c.ConfigName == "AutoCreateCritical").ConfigValue));
            if (configs.FirstOrDefault(c => c.ConfigName == "BetaShiftFactor") != null) 
                BetaShiftFactor = Double.TryParse(configs.First(c => c.ConfigName == "BetaShiftFactor").ConfigValue, out double betaShiftFactor) ? betaShiftFactor : BetaShiftFactor;
        }

        public DateTime FiscalStartDate;
        public bool UseUniformat;
        public bool AutoCreateCritical;
        /// <summary>
        /// Stays 1.0 when the BetaShiftFactor row is absent or is not a number, because this
        /// initializer runs before the constructor body that reads it back as the fallback.
        /// </summary>
        public double BetaShiftFactor = 1.0;

        #region timeline methods
        /// <summary>
        /// Compares aDate with the fiscal start anniversary in aDate's own calendar year. With a 1
        /// October start, 15 May 2020 gives 2020 and 1 November 2020 gives 2021. With a 1 April
        /// start, 1 February 2020 gives 2019 and 1 May 2020 gives 2020.
        /// </summary>
        public int FiscalYear(DateTime aDate)
        {
            var year = new DateTime(aDate.Year, FiscalStartDate.Month, FiscalStartDate.Day);


            DateTime ts = new DateTime();
            if (aDate < year)
            {
                ts = year.AddDays(-1);

                return FiscalStartDate.Month <= 6
                    ? ts.Year - 1
                    : ts.Year;
            }

            ts = year.AddDays(-1).AddYears(1);

            return FiscalStartDate.Month <= 6
                ? year.Year
                : year.Year + 1;
        }
        #endregion
    }
}
