/*
 * Holds one attribute value that is either text or numeric, with Type recording which kind was
 * last assigned. Each setter stores its value and switches Type, and each getter throws when Type
 * names the other kind, so callers must check Type before reading.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Attributes.Interfaces
{
    /// <summary>
    /// <see cref="AttributeValue"/> class.
    /// </summary>
    public class AttributeValue
    {
        private double? _numericValue = null;
        private string _textValue = string.Empty;

        /// <summary>
        /// <see cref="AttributeValue"/> text constructor.
        /// </summary>
        /// <param name="textValue">Text value.</param>
        public AttributeValue(string textValue)
        {
            // Goes through the property setter so that Type becomes Text; a null argument is
            // stored as is.
            TextValue = textValue;
        }

        /// <summary>
        /// <see cref="AttributeValue"/> numeric constructor.
        /// </summary>
        /// <param name="numericValue">Numeric value.</param>
        public AttributeValue(double? numericValue)
        {
            NumericValue = numericValue;
        }

        /// <summary>
        /// Gets or sets the <see cref="TextValue"/>.
        /// </summary>
        public string TextValue
        {
            get
            {
                // Type is checked rather than the backing field, so text set before a numeric
                // value stays stored but cannot be read; for example, text "a" followed by numeric
                // 5 makes this getter throw, while setting Type back to Text returns "a" again.
                if (Type == AttributeType.Numeric)
                {
                    throw new Exception("TextValue is invalid.");
                }

                return _textValue;
            }
            set
            {
                _textValue = value;
                Type = AttributeType.Text;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="NumericValue"/>.
        /// </summary>
        public double? NumericValue
        {
            get
            {
                if (Type == AttributeType.Text)
                {
                    throw new Exception("NumericValue is invalid.");
                }

                return _numericValue;
            }
            set
            {
                _numericValue = value;
                // A null number still counts as Numeric, so new AttributeValue((double?)null)
                // reads back null here, while TextValue throws.
                Type = AttributeType.Numeric;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="AttributeType"/>.
        /// </summary>
        public AttributeType Type { get; set; }
        
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the unit of measure.
        /// </summary>
        public string UnitOfMeasure { get; set; }
    }

    /// <summary>
    /// <see cref="AttributeType"/> enumeration.
    /// </summary>
    public enum AttributeType
    {
        /// <summary>
        /// Text attribute.
        /// </summary>
        Text,

        /// <summary>
        /// Numeric attribute.
        /// </summary>
        Numeric
    }
}
