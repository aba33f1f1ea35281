using System.Text;

namespace WebMail.classic
{
	/// <summary>
	/// Script text a page collects and writes out in its markup (&lt;%= js %&gt;) as one script block.
	/// </summary>
	public class jsbuilder
	{
		private readonly StringBuilder _text = new StringBuilder();

		public void AddText(string text)
		{
			_text.AppendLine(text);
		}

		public override string ToString()
		{
			return "<script type=\"text/javascript\">\r\n" + _text.ToString() + "</script>";
		}
	}
}
