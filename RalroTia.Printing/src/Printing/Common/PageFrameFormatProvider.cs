/*
 * Builds inline markup strings for page-frame text. Each method wraps a value in a tagged form
 * "</TAG/value/>" or combines other methods, so calls can be nested and concatenated into one line
 * of text.
 */
using RalroTia.Printing.Interfaces;

namespace RalroTia.Printing.Common
{
    class PageFrameFormatProvider : IPageFrameFormatProvider
    {
        #region constructors and destructors

        public PageFrameFormatProvider()
        {
        }

        #endregion

        public string Bold(string value)
        {
            return string.Format("</BOLD/{0}/>", value);
        }

        public string BotAndBold(string value)
        {
            return string.Format("</BOLD+BOT/{0}/>", value);
        }

        public string Underline(string value)
        {
            return string.Format("</UNL/{0}/>", value);
        }

        public string Italic(string value)
        {
            return string.Format("</ITA/{0}/>", value);
        }

        public string Down(string value)
        {
            return string.Format("</BOT/{0}/>", value);
        }

        public string Top(string value)
        {
            return string.Format("</TOP/{0}/>", value);
        }

        public string TopSymbol(string value)
        {
            return string.Format("</TOP+SYM/{0}/>", value);
        }

        /// <summary>
        /// string.Format uses the current culture here, so 2.5 becomes "&lt;/TAB/2.5/&gt;" or
        /// "&lt;/TAB/2,5/&gt;" depending on that culture.
        /// </summary>
        public string Tab(double tabValue)
        {
            return string.Format("</TAB/{0}/>", tabValue);
        }

        public string Tab(string value, double tabValue)
        {
            // The tab marker comes first and the value follows it, e.g. Tab("x", 3) gives
            // "</TAB/3/>x".
            return Tab(tabValue) + value;
        }

        public string Symbol(string value)
        {
            return string.Format("</SYM/{0}/>", value);
        }

        public string Root(string value, int e)
        {
            // The exponent goes in the opening tag and a fixed E tag closes it: Root("a", 2) gives
            // "</SQR/2/>a</SQR/E/>".
            return string.Format("</SQR/{0}/>{1}</SQR/E/>", e, value);
        }

        /// <summary>
        /// Indice
        /// </summary>
        public string Var(string n, string i)
        {
            // Var("f", "ck") gives "f</BOT/ck/>".
            return n + Down(i);
        }

        /// <summary>
        /// Double Indice
        /// </summary>
        public string Var(string n, string t, string i)
        {
            // The upper text comes before the lower one: Var("f", "t", "i") gives
            // "f</TOP/t/></BOT/i/>".
            return n + Top(t) + Down(i);
        }

        public string Color(string value, string color)
        {
            // The colour opens the pair and a bare COLOR tag closes it: Color("x", "red") gives
            // "</COLOR/red/>x</COLOR/>".
            return string.Format("</COLOR/{1}/>{0}</COLOR/>", value, color);
        }
    }
}
