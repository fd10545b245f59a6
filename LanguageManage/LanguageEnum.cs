// ReSharper disable once CheckNamespace
namespace LanguageManage
{
    /// <summary>
    /// Names match the stored setting strings "English" and "Chinese".
    /// </summary>
    public enum LanguageEnum
    {
        English,
        Chinese
    }
}
