/*
 * Two WebView subclasses that add no behaviour; each constructor only calls its base.
 */
using Xamarin.Forms;

namespace drarotor.pawn
{
	public class ZWebView : WebView
	{
		public ZWebView() : base()
		{
		}
	}

  public class ZWebViewNotLinked : ZWebView
  {
    public ZWebViewNotLinked() : base()
    {
    }
  }
}
