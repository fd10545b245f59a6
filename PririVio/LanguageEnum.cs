/*
 * Lists two language choices, with English as the zero default value.
 */
namespace PririVio {
    public enum LanguageEnum {
        English = 0,
        Chinese = 1,
    }
}
