using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Attributes
{
    /// <summary>
    /// <see cref="AttributeProviderException"/> class.
    /// </summary>
    public class AttributeProviderException : Exception
    {
        /// <summary>
        /// <see cref="AttributeProviderException"/> constructor
        /// </summary>
        /// <param name="message">Exception message.</param>
        public AttributeProviderException(string message) : base(message)
        {
        }
    }
}
