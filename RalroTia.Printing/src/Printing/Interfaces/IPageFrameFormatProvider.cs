/*
 * Declares formatting operations for page text; every member returns a string, built from the
 * given text or, in one Tab overload, from a tab value alone.
 */
namespace RalroTia.Printing.Interfaces
{
    internal interface IPageFrameFormatProvider
	{
		string Bold(string value);

		string BotAndBold(string value);

		string Underline(string value);

		string Italic(string value);

		string Down(string value);

		string Top(string value);

		string TopSymbol(string value);

		string Tab(double tabValue);

		string Tab(string value, double tabValue);

		string Symbol(string value);

		string Root(string value, int e);

		string Var(string n, string i);

		string Var(string n, string t, string i);

		string Color(string value, string color);
	}
}
