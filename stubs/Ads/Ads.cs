// Stand-in for the ad SDKs (ADGUnitySDK, ADGUnitySDK_Icon, GF): no ads; each call prints one line ("ad: GF.ShowAppController").
using UnityEngine;

public static class ADGUnitySDK
{
	public static void initADG() => EngineHost.Print("ad: ADGUnitySDK.initADG");
	public static void showADG() => EngineHost.Print("ad: ADGUnitySDK.showADG");
	public static void hideADG() => EngineHost.Print("ad: ADGUnitySDK.hideADG");
}

public static class ADGUnitySDK_Icon
{
	public static void initADG() => EngineHost.Print("ad: ADGUnitySDK_Icon.initADG");
	public static void hideADG() => EngineHost.Print("ad: ADGUnitySDK_Icon.hideADG");
}

public static class GF
{
	public static void ActivateGF() => EngineHost.Print("ad: GF.ActivateGF");
	public static void LoadPopupAd() => EngineHost.Print("ad: GF.LoadPopupAd");
	public static void ShowAppController() => EngineHost.Print("ad: GF.ShowAppController");
}
