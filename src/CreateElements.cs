using UnityEngine;

/// <summary>
/// Makes numElm copies of an element template as children of this object, intervalX apart.
/// </summary>
public class CreateElements : MonoBehaviour
{
	public GameObject	prfElement;
	public int			numElm;
	public float		intervalX;

	GameObject[]		goElements = new GameObject[0];

	public void Create()
	{
		goElements = new GameObject[numElm];
		for( int i = 0; i < numElm; i++ ){
			GameObject go = (GameObject)Instantiate( prfElement );
			go.name = prfElement.name + i.ToString( "D2" );
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.right * ( intervalX * i );
			goElements[i] = go;
		}
	}

	public GameObject[] GetElements()
	{
		return goElements;
	}
}
