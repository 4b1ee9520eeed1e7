namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers
{
    using System;

    /// <summary>
    /// Class CostModifierTotals.
    /// </summary>
    public class CostModifierTotals
    {
        #region Properties

        /// <summary>
        /// Gets or sets the SEC unique identifier.
        /// </summary>
        /// <value>The SEC unique identifier.</value>
        public Guid? SEC_ID { get; set; }

        /// <summary>
        /// Gets or sets the total adder value.
        /// </summary>
        /// <value>The total adder value.</value>
        public decimal TotalAdderValue { get; set; }

        /// <summary>
        /// Gets or sets the total multiplier value.
        /// </summary>
        /// <value>The total multiplier value.</value>
        public decimal TotalMultiplierValue { get; set; }

        #endregion
    }
}
