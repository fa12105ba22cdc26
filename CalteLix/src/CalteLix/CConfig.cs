/*
 * The texts a submission is judged by: stop-submit words that mark a failed reply page, and
 * captcha strings that mark a reply asking for a captcha (which counts as accepted).
 */
using System.Collections.Generic;

namespace CalteLix
{
    public class CConfig
    {
        private List<string> m_StopSubmitWords;
        private List<string> m_CaptchaStrings;

        /// <summary>Both lists are matched against lowercased page text, so give them in lower case.</summary>
        public CConfig(List<string> StopSubmitWords, List<string> CaptchaStrings)
        {
            m_StopSubmitWords = StopSubmitWords;
            m_CaptchaStrings = CaptchaStrings;
        }

        public List<string> GetStopSubmitWords()
        {
            return m_StopSubmitWords;
        }

        public List<string> GetCaptchaStrings()
        {
            return m_CaptchaStrings;
        }
    }
}
