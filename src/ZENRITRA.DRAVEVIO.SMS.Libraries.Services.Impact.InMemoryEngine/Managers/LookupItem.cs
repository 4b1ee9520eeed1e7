/*
 * Pairs a display label with a typed value. Both are set once by the constructor and exposed
 * through get-only properties, so neither can be reassigned afterwards.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers
{
    /// <summary>A lookup value with its label (e.g. a CI family id with its name).</summary>
    public class LookupItem<T>
    {
        public LookupItem(string label, T value)
        {
            Label = label;
            Value = value;
        }

        public string Label { get; }

        public T Value { get; }
    }
}
