/*
 * Wraps one effect GameObject. Create caches its Animation and child ParticleSystems and stops it.
 * After that, Play, Stop, Pause and Resume drive those components together and toggle the object's
 * active state. The Update methods move the object only while IsPlay reports it running.
 */
using UnityEngine;

public class EffectPlayManager
{
	GameObject _GameObject;
	UnityEngine.Animation _Animation;
	UnityEngine.ParticleSystem[] _ParticleSystem;

	/// <summary>
	/// Last position given to Play(Vector3); UpdatePos() without arguments reapplies it.
	/// </summary>
	public Vector3 _Position = new Vector3();

	/// <summary>
	/// Must run before any other method, since all of them use the cached fields. Components are
	/// captured once, and inactive children are excluded by GetComponentsInChildren.
	/// </summary>
	public void Create( GameObject game_object )
	{
		_GameObject = game_object;
		_Animation = (UnityEngine.Animation)_GameObject.GetComponent(typeof(UnityEngine.Animation));
		_ParticleSystem = _GameObject.GetComponentsInChildren<UnityEngine.ParticleSystem>();

		Stop();
	}

	/*
		再生
	*/
	public void Play()
	{
		_GameObject.SetActive( true );

		// アニメを有効に
		if ( _Animation != null )
		{
			_Animation.enabled = true;
			_Animation.Play();
		}
		// パーティクルを有効に
		for (int i = 0; i < _ParticleSystem.Length; i++)
		{
			if ( _ParticleSystem[i] == null )
			{
				continue;
			}

			// Simulate(0) restarts the system before Play, so a replay begins fresh instead of
			// continuing.
			_ParticleSystem[i].Simulate(0.0f);
			_ParticleSystem[i].Play();
		}
	}

	/*
		再生
	*/
	public void Play( Vector3 pos )
	{
		_Position = pos;
		_GameObject.transform.position = _Position;
		Play();
	}

	/*
		再生
	*/
	public void Play( Transform trans )
	{
		Play( trans.position );
	}

	/*
		停止
	*/
	public void Stop()
	{
		if ( _Animation != null )
		{
			_Animation.Stop();
		}
		for (int i = 0; i < _ParticleSystem.Length; i++)
		{
			if ( _ParticleSystem[i] == null )
			{
				continue;
			}
			_ParticleSystem[i].Stop();
			// Clear removes particles already emitted, so none linger when the object is
			// reactivated.
			_ParticleSystem[i].Clear();
		}

		_GameObject.SetActive( false );
	}

	/*
		一時停止
	*/
	public void Pause()
	{
		if ( _Animation != null )
		{
			// Disabling the component freezes the animation where it is; Resume re-enables it to
			// continue.
			_Animation.enabled = false;
		}

		for (int i = 0; i < _ParticleSystem.Length; i++)
		{
			if ( _ParticleSystem[i] == null )
			{
				continue;
			}
			_ParticleSystem[i].Pause();
		}
	}

	/*
		再開
	*/
	public void Resume()
	{
		if ( _Animation != null )
		{
			_Animation.enabled = true;
		}

		for (int i = 0; i < _ParticleSystem.Length; i++)
		{
			if ( _ParticleSystem[i] == null )
			{
				continue;
			}
			_ParticleSystem[i].Play();
		}
	}

	/*
		再生判定
	*/
	public bool IsPlay()
	{
		// The active flag is checked first, so any active object counts as playing; the animation
		// and particle checks matter only when it is inactive.
		if ( _GameObject.activeSelf )
		{
			return true;
		}

		if ( _Animation != null )
		{
			if ( _Animation.enabled == true )
			{
				return true;
			}
		}

		for (int i = 0; i < _ParticleSystem.Length; i++)
		{
			if ( _ParticleSystem[i] == null )
			{
				continue;
			}
			if ( _ParticleSystem[i].isPlaying == true )
			{
				return true;
			}
		}

		return false;
	}

	public void UpdateTrans( Vector3 pos, Quaternion qua )
	{
		if ( IsPlay() == false )
		{
			return;
		}

		_GameObject.transform.position = pos;
		_GameObject.transform.rotation = qua;
	}

	public void UpdatePos( Vector3 pos )
	{
		if ( IsPlay() == false )
		{
			return;
		}

		_GameObject.transform.position = pos;
	}

	/// <summary>
	/// Keeps the effect at the spot last passed to Play(Vector3).
	/// </summary>
	public void UpdatePos()
	{
		if ( IsPlay() == false )
		{
			return;
		}

		_GameObject.transform.position = _Position;
	}
}
