namespace XConsole
{
	// Data titles are "Int_" + module name
	public class DatInfo
	{
		public string GetModFromTitle(string strTitle)
		{
			return strTitle.StartsWith("Int_") ? strTitle.Substring(4) : strTitle;
		}

		public string GetTitleFromMod(string strMod)
		{
			return "Int_" + strMod;
		}
	}
}
