using UnityEngine;

/// <summary>
/// Screen fade for scene changes: alpha 0 is clear, 1 is black. It counts unscaled time, so a
/// fade also ends while the game is paused (timeScale 0).
/// </summary>
public class FadeManager : MonoBehaviourSingleton<FadeManager>
{
	public float	alpha = 1.0f;

	float	alphaFrom = 1.0f;
	float	alphaTo = 1.0f;
	float	timeStart;
	float	timeFade;

	protected override void Awake()
	{
		base.Awake();
		if( MonoBehaviourSingleton<FadeManager>.I == this ){
			DontDestroyOnLoad( this );
		}
	}

	// フェードイン（黒→画面）
	public void In( float time )
	{
		Begin( 0.0f, time );
	}

	// フェードアウト（画面→黒）
	public void Out( float time )
	{
		Begin( 1.0f, time );
	}

	public bool isFinish()
	{
		return Time.realtimeSinceStartup - timeStart >= timeFade;
	}

	void Begin( float to, float time )
	{
		alphaFrom = alpha;
		alphaTo = to;
		timeFade = time;
		timeStart = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float rate = ( timeFade > 0.0f ) ? Mathf.Clamp01( ( Time.realtimeSinceStartup - timeStart ) / timeFade ) : 1.0f;
		alpha = Mathf.Lerp( alphaFrom, alphaTo, rate );
	}
}
