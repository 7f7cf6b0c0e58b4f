// Stand-in for the promotion ("package") page that the title screen may show in a web view: there
// is no promotion on this machine, so EnableDisplay is false and the title shows its banners.
using UnityEngine;

public class ActPackage : MonoBehaviour
{
	public bool EnableDisplay()
	{
		return false;
	}

	public void LoadUniWebView()
	{
		AdManager.Record("ActPackage");
	}

	public void Close()
	{
		AdManager.Record("ActPackageClose");
	}
}
