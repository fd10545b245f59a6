/*
 * Turns a ProcessResult into display text. MultiLanguage maps the configured language name to a
 * LanguageEnum and picks the English or Chinese table. ErrorFactory looks up the result's
 * ErrorCode in the result's Language and appends ExternFailureInfo, returning an empty string for
 * a null result or a caught exception.
 */
using System;

namespace PririVio
{
    public class MultiLanguage
    {
        public static LanguageEnum GetCurrentLanguage()
        {            
            string languageName = ConfigurationManager.Configuration.GetLanguage();

            LanguageEnum LanguageResult = LanguageEnum.English;
            Enum.TryParse(languageName, out LanguageResult);

            return LanguageResult;
        }

        /// <summary>
        /// The ErrorCode value, cast to uint, is the index into the language's table; a language
        /// other than English or Chinese leaves the result empty.
        /// </summary>
        public static string  GetMultiLanguageErrorString(LanguageEnum Language, ErrorCode Error)
        {
            string ErrorString = "";

            switch (Language)
            {
                case LanguageEnum.English:
                    {
                        ErrorString = MultiLanguageResource.MultiLanguageResource_English.GetMultiLanguageErrorString((uint)Error);
                        break;
                    }
                case LanguageEnum.Chinese:
                    {
                        ErrorString = MultiLanguageResource.MultiLanguageResource_Chinese.GetMultiLanguageErrorString((uint)Error);
                        break;
                    }
            }

            return ErrorString;
        }
    }

    public class ProcessResult
    {
        public bool Success;
        public ErrorCode Error;
        public LanguageEnum Language;
        /// <summary>
        /// Defaults to empty so GetErrorString appends nothing when no extra text is set.
        /// </summary>
        public string ExternFailureInfo = "";

        public ProcessResult()
        {
        
        }
    }

    public class ErrorFactory
    {
        public static string GetErrorString(ProcessResult Result)
        {
            string strResult = "";
            try
            {
                if (Result != null)
                {
                    strResult = MultiLanguage.GetMultiLanguageErrorString(Result.Language, Result.Error) + Result.ExternFailureInfo;
                }
            }
            catch (Exception exp)
            {

            }

            return strResult;
        }
    }
}
