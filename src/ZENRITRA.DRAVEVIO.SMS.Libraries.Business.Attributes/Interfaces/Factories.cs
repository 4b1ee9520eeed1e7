/*
 * Keeps one process-wide IAttributeProviderFactory that is set once and then read. Reading before
 * it is set throws, and setting it a second time throws rather than replacing the first factory.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Attributes.Interfaces
{
    /// <summary>
    /// <see cref="Factories"/> class used to retrieve factory classes.
    /// </summary>
    public class Factories
    {
	    #region Fields

        private static IAttributeProviderFactory _attributeProviderFactory = null;

	    #endregion
        
	    #region Properties

        /// <summary>
        /// Gets or sets the current <see cref="IAttributeProviderFactory"/> instance.
        /// </summary>
        public static IAttributeProviderFactory AttributeProviderFactory
        {
            get
            {
                // There is no default factory, so any read before the setter has run fails.
                if (_attributeProviderFactory == null)
                {
                    throw new Exception("No AttributeProviderFactory is registered.");
                }

                return _attributeProviderFactory;
            }

            set
            {
                // Assigning null leaves the slot empty, so a later non-null assignment still
                // succeeds and reads keep throwing until then.
                if (_attributeProviderFactory != null)
                {
                    throw new Exception("An AttributeProviderFactory has already been registered.");
                }

                _attributeProviderFactory = value;
            }
        }

	    #endregion
	}
}
