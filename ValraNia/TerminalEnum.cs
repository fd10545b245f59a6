/*
 * Numeric codes for terminal models and for the interface language.
 */
namespace ValraNia
{
    public enum TerminalType
    {
        X1N = 0,
        X3N = 1,
        X5N = 2
    }

    public enum LanguageEnum
    {
        English = 0,
        Chinese = 1
    }
}
