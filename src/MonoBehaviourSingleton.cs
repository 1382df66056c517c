using UnityEngine;

/// <summary>
/// MonoBehaviourのシングルトンクラス。
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour {
		static private T	instance = null; // シングルトン

		// コンストラクタ
		public MonoBehaviourSingleton(){}

		//-----------------------------------------
		// プロパティ
		//-----------------------------------------
	    static public T Instance {
	        get {
	            // The first read searches the scene, and the result is cached for later reads.
	            if (instance == null) { // ない場合
	                // シーンから検索
	                instance = (T)FindObjectOfType(typeof(T));
	            }

	            return instance;
	        }
	    }


		//-----------------------------------------
		// I
		//-----------------------------------------
	    static public T I {
	        get {
	            // No search here, so this is null until Instance has been read, for example during
	            // the first Awake.
	            return instance;
	        }
	    }

		//-----------------------------------------
		// Awake時の設定（初回で登録,以降はDestroy.
		//-----------------------------------------
	    protected virtual void Awake() {
			CheckInstance();
	    }

		//-----------------------------
		// インスタンスをチェックする.
		//-----------------------------
	    private bool CheckInstance() {
	        // The object that becomes Instance survives; every other copy destroys its own
	        // GameObject.
	        if (this == Instance) return true;

	        Destroy(gameObject);

	        return false;
	    }
}
