/*
 * Defines the fixed option sets used across DataFitX3: input delimiter and locale, how model
 * parameters are estimated and transformed, which kind of model runs, constraint comparison
 * operators, search and sort direction, and one index sentinel. All are int-backed enums with no
 * methods or shared state. Except in General, members take implicit values counted from zero in
 * declaration order, so reordering or inserting a member changes the integer behind every later
 * one.
 */
namespace DataFitX3
{
    /// <summary>
    /// Comma is 0, Tab 1, Space 2 and Semicolon 3. A member carries only its position, not the
    /// delimiter character itself.
    /// </summary>
    public enum DelimiterTypeEnum
    {
        // Enumeration for the delimiter type.
        // This enumeration is used to set the imput delimiter.

        dfxDelimiterComma,
        // Verifiy the delimiter type.   True for comaa delimiter.
        dfxDelimiterTab,
        // Verifiy the delimiter type.   True for tab delimiter.
        dfxDelimiterSpace,
        // Verifiy the delimiter type.   True for space delimiter.
        dfxDelimiterSemicolon
        // Verifiy the delimiter type.   True for semicolon delimiter.
    }

    /// <summary>
    /// Constant is 0 and Adjust is 1, so an uninitialized field of this type defaults to Constant,
    /// meaning the parameter is held fixed.
    /// </summary>
    public enum EstimateTypeEnum
    {
        // Enumeration for the estimate type.
        // This enumeration is used to set the model parameter estimation capability.

        dfxEstimateConstant,
        // Save a set of model parameters as known.
        dfxEstimateAdjust
        // Release a set of model parameters to be estimated.
    }

    /// <summary>
    /// The one member is set to -1 so that it lies below every zero-based index and can never be
    /// mistaken for a real list position.
    /// </summary>
    public enum General
    {
        // Enumeration for general list index integers.
        // This enumeration is used to hold misc. integer valves.

        dfxLast = -1
        // Create a flag for the last index in a list.
    }

    /// <summary>
    /// English is 0, so a default value of this type selects the English locale rather than the
    /// local one.
    /// </summary>
    public enum InputLocaleEnum
    {
        // Enumeration for input locale.
        // This enumeration is used to set the imput locale.

        dfxLocaleEnglish,
        // Verifiy the input locale.   True for the english locale.
        dfxLocaleLocal
        // Verifiy the input locale.   True for the local locale.
    }

    /// <summary>
    /// The operators run from 0 to 4, from strict less-than through equal-to (2) to
    /// greater-than-or-equal-to. A default value of this type is strict less-than.
    /// </summary>
    public enum LogicalTypeEnum
    {
        // Enumeration for the logical type.
        // This enumeration is used to set the user-input constraint expression logical.

        dfxLogicalLessThan,
        // Verifiy the logical type.   True for Less Than logical.
        dfxLogicalLessThanOrEqualTo,
        // Verifiy the logical type.   True for Less Than Or Equal To logical.
        dfxLogicalEqualTo,
        // Verifiy the logical type.   True for Equal To logical.
        dfxLogicalGreaterThan,
        // Verifiy the logical type.   True for Greater Than logical.
        dfxLogicalGreaterThanOrEqualTo
        // Verifiy the logical type.   True for Greater Than Or Equal To logical.
    }

    /// <summary>
    /// User is 0, Internal 1 and External 2, so an unset value selects the user-input model.
    /// </summary>
    public enum ModelTypeEnum
    {
        // Enumeration for the model type.
        // This enumeration is used to set the model to be run.

        dfxModelUser,
        // Verifiy the model type.   True for user-input model.
        dfxModelInternal,
        // Verifiy the model type.   True for an internal model.
        dfxModelExternal
        // Verifiy the model type.   True for an external model.
    }

    /// <summary>
    /// Minimum is 0, Maximum 1 and Value 2. An unset value is Minimum.
    /// </summary>
    public enum SearchTypeEnum
    {
        // Enumeration for the search type.
        // This enumeration is used to set bounds type.

        dfxMinimum,
        // Verifiy the search type.   True for a Minimum search type.
        dfxMaximum,
        // Verifiy the search type.   True for a Maximum search type.
        dfxValue
        // Verifiy the search type.   True for a Value search type.
    }

    /// <summary>
    /// An unset value is Ascending (0).
    /// </summary>
    public enum SortTypeEnum
    {
        // Enumeration for the sort type.
        // This enumeration is used to set data sorting type.

        dfxSortAscending,
        // Verifiy the sort type.   True for a Ascending search type.
        dfxSortDescending
        // Verifiy the sort type.   True for a Descending search type.
    }

    /// <summary>
    /// The seven members are numbered 0 to 6. Each inverted form sits four places after its forward
    /// form, for example Square is 0 and InvertSquare is 4, and NaturalLog is 2 and
    /// InvertNaturalLog is 6.
    /// </summary>
    public enum TransformTypeEnum
    {
        // Enumeration for the transform type.
        // This enumeration is used to set model parameter transformation type.
        // These only apply to internal model, however they can be set for user-input or external models.

        dfxTransformSquare,
        // Verifiy the transform type.   True for a Square transform type.
        dfxTransformSquareRoot,
        // Verifiy the transform type.   True for a Square Root transform type.
        dfxTransformNaturalLog,
        // Verifiy the transform type.   True for a Natural Log transform type.
        dfxTransformInvert,
        // Verifiy the transform type.   True for a Invert transform type.
        dfxTransformInvertSquare,
        // Verifiy the transform type.   True for a Invert Square transform type.
        dfxTransformInvertSquareRoot,
        // Verifiy the transform type.   True for a Invert Square Root transform type.
        dfxTransformInvertNaturalLog
        // Verifiy the transform type.   True for a Invert Natural Log transform type.
    }
}
