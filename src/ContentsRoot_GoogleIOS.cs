using UnityEngine;

/// <summary>
/// The store's element list: one element per content, element i is content i.
/// </summary>
public class ContentsRoot_GoogleIOS : MonoBehaviour
{
	void Awake()
	{
		CreateElements elements = GetComponent<CreateElements>();
		elements.numElm = DT_Contents.ContentsToOther.Length;
		elements.Create();
		GameObject[] go = elements.GetElements();
		for( int i = 0; i < go.Length; i++ ){
			go[i].GetComponent<Content_GoogleIOS>().noContent = i;
		}
		Refresh();
	}

	public void Refresh()
	{
		foreach( GameObject go in GetComponent<CreateElements>().GetElements() ){
			go.GetComponent<Content_GoogleIOS>().Refresh();
		}
	}
}
