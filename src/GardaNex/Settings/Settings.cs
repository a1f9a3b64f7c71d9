/*
 * Holds settings with a single Logo property that callers can read and replace.
 */
namespace GardaNex.Settings
{
    public class Settings
    {
        public Logo Logo { get; set; }
    }
}
