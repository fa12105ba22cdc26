// Example: runs PageChecker.PageFound with the built-in field mappings on each address given and
// prints what it found, one line per address.
using System;
using CalteLix;
using TorbeTor;

namespace PageCheck
{
    public static class Program
    {
        static string YesNo(bool Value)
        {
            return Value ? "yes" : "no";
        }

        public static int Main(string[] Addresses)
        {
            if (Addresses.Length == 0)
            {
                Console.WriteLine("usage: mono PageCheck.exe ADDRESS [ADDRESS ...]");
                return 1;
            }
            CFieldMappings Mappings = new CFieldMappings();
            Mappings.ReadFromData(CSimpleXmlElement.LoadXml(CFieldMappings.MappingXmlData));
            foreach (string Address in Addresses)
            {
                PageChecker Checker = new PageChecker(Mappings);
                bool IsSubmitPage, IsFree, HasCaptcha, SemiAuto, PageTruncated, HasCategoryField;
                string CaptchaURL;
                BrowserSession Session = new BrowserSession();
                if (!PageChecker.PageFound(Session, Checker, Address, out IsSubmitPage, out IsFree, out HasCaptcha, out SemiAuto, out PageTruncated, out CaptchaURL, out HasCategoryField))
                {
                    Console.WriteLine(Address + ": not found");
                    continue;
                }
                // Links are resolved against the address the page was loaded from, with the
                // http:// that PageFound puts before an address that has none.
                string SubmitLink = Checker.DirectorySubmitPageURL(Session.ResponseURL);
                Console.WriteLine(Address + ": found, submit page: " + YesNo(IsSubmitPage) + ", free: " + YesNo(IsFree)
                    + ", captcha: " + YesNo(HasCaptcha) + (HasCaptcha ? " (" + CaptchaURL + ")" : "")
                    + ", truncated: " + YesNo(PageTruncated) + ", category field: " + YesNo(HasCategoryField)
                    + ", submit link: " + (SubmitLink == "" ? "none" : SubmitLink));
            }
            return 0;
        }
    }
}
