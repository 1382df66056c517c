// Scene builder: the contents screen (S_Contents_GoogleIOS: TP, 18 content toggles in group 1, Buy, Restore,
// Recommend, Back, the blocker shown while the billing stand-in works).
using UnityEngine;

static class ContentsScene
{
	[Scene("Contents_Google_ios")]
	public static void Contents()
	{
		S_Contents_GoogleIOS s = Build.Add<S_Contents_GoogleIOS>("UI Root");
		Transform t = s.transform;
		s.labelTP = Build.Add<UILabel>("TP", t);
		GameObject element = Build.Prefab("Content");
		element.AddComponent<UIToggle>().group = 1;
		Content_GoogleIOS c = element.AddComponent<Content_GoogleIOS>();
		c.spIcon = Build.Add<UISprite>("icon", element.transform);
		c.spState = Build.Add<UISprite>("state", element.transform);
		c.labelState = Build.Add<UILabel>("label", element.transform);
		s.rootContents = Build.Add<CreateElements>("Contents", t);
		s.rootContents.prfElement = element;
		s.rootContents.intervalX = 200;
		s.rootContents.gameObject.AddComponent<ContentsRoot_GoogleIOS>();
		s.btnBuy = Build.Button("TouchBuy", s, t);
		Build.Button("TouchRestore", s, t);
		Build.Button("TouchRecommend", s, t);
		Build.Button("TouchBack", s, t);
		s.goBlocker = Build.Sprite("goBlocker", t, "blocker").gameObject;
		s.goBlocker.SetActive(false);
	}
}
