using UnityEngine;

/// <summary>
/// Shows one of its models: a character (in this object's costume) or a court.
/// </summary>
public class CharaModelDraw : MonoBehaviour
{
	public GameObject[]	goModel;

	public void ChangeModel( int id )
	{
		for( int i = 0; i < goModel.Length; i++ ){
			goModel[i].SetActive( i == id );
		}
	}
}
