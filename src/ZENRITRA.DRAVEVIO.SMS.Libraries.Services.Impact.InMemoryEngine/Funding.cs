/*
 * Tracks one year's funding amount and how much of it has been spent. CompareTo orders fundings by
 * FundingYear.
 */
using System;
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class Funding : IComparable<Funding>
    {
       
        /// <summary>
        /// Running total of spent funds, kept only in memory and starting at zero.
        /// </summary>
        private double m_lUsedFunds;

        public Funding()
        {
            ScenarioFundings = new HashSet<ScenarioFunding>();
        }
        
        public System.Guid ID { get; set; }
        public Nullable<System.Guid> FSLink { get; set; }
        public Nullable<short> FundingYear { get; set; }
        public Nullable<double> FundingAmount { get; set; }

        public virtual ICollection<ScenarioFunding> ScenarioFundings { get; set; }
        public virtual FundingSource FundingSource { get; set; }

        /// <summary>
        /// Nothing checks the amount against the balance, so availability can go below zero. With
        /// FundingAmount 100, subtracting 30 returns 70, then subtracting 80 returns -10.
        /// </summary>
        public virtual double SubtractFunds(double lFundedAmout)
        {
            m_lUsedFunds += lFundedAmout;
            return AvailableFunds;
        }

        public virtual double AvailableFunds
        {
            // A null FundingAmount counts as zero, so such a funding shows minus whatever was
            // subtracted.
            get { return (FundingAmount ?? 0) - m_lUsedFunds; }
        }
        #region IComparable<Funding> Members

        public virtual int CompareTo(Funding funding)
        {
            // Value throws if either FundingYear is null.
            return FundingYear.Value.CompareTo(funding.FundingYear.Value);
        }

        #endregion
    }
}
