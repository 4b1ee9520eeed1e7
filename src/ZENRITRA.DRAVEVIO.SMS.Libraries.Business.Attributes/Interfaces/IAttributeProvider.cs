using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Attributes.Interfaces
{
    /// <summary>
    /// <see cref="IAttributeProvider"/> interface.
    /// </summary>
    public interface IAttributeProvider
    {
        #region Methods

        #region GetAttributeValue

        /// <summary>
        /// Returns the attribute value.
        /// </summary>
        /// <param name="attributeName">Name of attribute.</param>
        /// <returns>Returns the attribute value.</returns>
        AttributeValue getAttributeValue(string attributeName);

        #endregion

        #region SetAttributeValue

        /// <summary>
        /// Sets the attribute value
        /// </summary>
        /// <param name="attributeName">Attribute name.</param>
        /// <param name="attributeValue">Attribute value.</param>
        void setAttributeValue(string attributeName, AttributeValue attributeValue);

        #endregion

        #region DeleteAttributes

        /// <summary>
        /// Removes all attributes assigned to the owner.
        /// </summary>
        void DeleteAttributes();

        #endregion

        #region UpdateAttributes

        /// <summary>
        /// Updates all attributes assigned to the owner.
        /// </summary>
        void UpdateAttributes();
        #endregion

        #endregion
        
        #region Properties

        /// <summary>
        /// Gets or sets the <see cref="IAttributeOwner"/>
        /// </summary>
        IAttributeOwner AttributeOwner { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="AttributeValue"/> by attribute name.
        /// </summary>
        AttributeValue this[string attributeName] { get; set; }

        /// <summary>
        /// Gets all attribute names.
        /// </summary>
        ICollection<string> Keys { get; }

        /// <summary>
        /// Gets all attribute values.
        /// </summary>
        ICollection<AttributeValue> Values { get; }

        #endregion
    }
}
