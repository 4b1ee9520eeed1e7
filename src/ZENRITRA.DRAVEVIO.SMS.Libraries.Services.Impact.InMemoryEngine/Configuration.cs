/*
 * A single configuration setting held as a name and value pair of strings.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public class Configuration
    {
        public string ConfigName { get; set; }
        public string ConfigValue { get; set; }
    }
}
