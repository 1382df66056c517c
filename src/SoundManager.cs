/*
 * Plays music on BGMSOURCE_NUM tracks and short sounds from a pool of SESOURCE_NUM sources. All of
 * these sources are created on this object in Awake and kept across scene loads. Music calls set
 * the clip, loop and fade data for a track, and Update turns that data into a volume each frame,
 * stopping a track once its fade-out ends. Effects and voices share the pool: each play takes a
 * free source and Update returns the finished ones, so at most SESOURCE_NUM sounds play at once.
 */
using UnityEngine;

public class SoundManager : MonoBehaviourSingleton<SoundManager>
{
	static public int SESOURCE_NUM = 8;
	static public int BGMSOURCE_NUM = 4;
	
	/// <summary>
	/// m_Volume is the caller's scale for the track and is multiplied by VolumeBGM to give the
	/// source volume. A positive m_FInTime or m_FOutTime marks a fade in progress, timed from
	/// m_FStart in real seconds.
	/// </summary>
	struct BGM
	{
		public AudioSource m_Source;

		public float m_Volume;

		// フェードは同時に複数できないので一つだけ
		public float m_FStart;
		public float m_FOutTime;
		public float m_FInTime;

	};
	BGM[] m_BGM = new BGM[BGMSOURCE_NUM];
	AudioSource  [] m_SourceSE = new AudioSource[SESOURCE_NUM];
	/// <summary>
	/// Busy sources fill m_SEPlaying slots 0 to m_SEPlaySt-1 and free ones fill m_SEStopping slots
	/// 0 to m_SEStopSt-1. Every move keeps the two counts summing to SESOURCE_NUM.
	/// </summary>
	AudioSource  [] m_SEPlaying = new AudioSource[SESOURCE_NUM];
	AudioSource  [] m_SEStopping = new AudioSource[SESOURCE_NUM];
	int  m_SEPlaySt = 0;
	/// <summary>
	/// Starts full, because Awake puts every source into the free stack.
	/// </summary>
	int  m_SEStopSt = SESOURCE_NUM;
	
	AudioSource m_NextBGM=null;
	
	public AudioClip[] m_ClipBGM;
	public AudioClip[] m_ClipBGM_Intro;
	public AudioClip[] m_ClipSE;
	public AudioClip[] m_ClipVOICE;
	public AudioClip[] m_ClipCharVOICE;
	
	float m_VolumeBGM=0.3f;
	public float VolumeBGM
	{
		get { return m_VolumeBGM; }
		// A playing track picks up a new value only through a fade in Update or the next PlayBGM.
		set { m_VolumeBGM = value; }
	}
	float m_VolumeSE=1f;
	public float VolumeSE
	{
		get { return m_VolumeSE; }
		// Applies to sounds started after the change; sounds already playing keep their volume.
		set { m_VolumeSE = value; }
	}

	// 初期化
	protected override void Awake()
	{
		bool isSettedInstance = (MonoBehaviourSingleton<SoundManager>.I == null);
		base.Awake();
		// A duplicate instance stops here, so only the first one creates sources and persists.
		if (!isSettedInstance)
		{
			return;
		}
		DontDestroyOnLoad(gameObject);

		for(int i=0;i<BGMSOURCE_NUM;i++){
			m_BGM[i].m_Source = gameObject.AddComponent<AudioSource>();
		}
		for(int i = 0; i < SESOURCE_NUM; i++)
		{
			m_SourceSE[i]= gameObject.AddComponent<AudioSource>();
			m_SourceSE[i].volume=1F;
			m_SEStopping[i]=m_SourceSE[i];
		}
	}
	
	// ---------------------------------------------------
	// BGM
	// ---------------------------------------------------
	
	// BGMの再生
	public AudioSource PlayBGM(int trackNo,SNDID.BGM idx,float volume=1F,bool loop=true,float fadetime=0.0f,bool forcePlay=false)
	{
		int intIdx = (int)idx;
		if(intIdx<0 || intIdx>=m_ClipBGM.Length){
			return null;
		}
		if(trackNo<0 || trackNo>=BGMSOURCE_NUM){
			return null;
		}
		// Asking for the clip that is already playing on that track returns null without
		// restarting it.
		if(!forcePlay && m_BGM[trackNo].m_Source.isPlaying && m_BGM[trackNo].m_Source.clip==m_ClipBGM[intIdx]){
			return null;
		}
		// 今の曲を止める
		m_BGM[trackNo].m_Source.Stop();
		
		// 次の曲を設定
		m_BGM[trackNo].m_Source.clip = m_ClipBGM[intIdx];
		m_BGM[trackNo].m_Source.loop = loop;
		m_BGM[trackNo].m_Volume = volume;

		m_BGM[trackNo].m_FInTime=fadetime;
		// Without a fade the volume is set now; otherwise the track starts silent and Update
		// raises the volume from m_FStart.
		if(fadetime<=0.0f){
			m_BGM[trackNo].m_Source.volume = m_VolumeBGM*volume;
		}else{
			m_BGM[trackNo].m_Source.volume =0.0f;
			m_BGM[trackNo].m_FStart=Time.realtimeSinceStartup;
		}
		
		// The intro plays on the next track and the main clip is scheduled to start after the
		// intro's length, so this uses both trackNo and trackNo+1.
		if(m_ClipBGM_Intro[intIdx]!=null){
			// イントロが存在する場合、２トラックを再生
			m_BGM[trackNo+1].m_Source.Stop();
			m_BGM[trackNo+1].m_Source.clip = m_ClipBGM_Intro[intIdx];
			m_BGM[trackNo+1].m_Source.loop = false;
			m_BGM[trackNo+1].m_Volume = volume;
			m_BGM[trackNo+1].m_Source.volume = m_VolumeBGM*volume;
			
			m_BGM[trackNo+1].m_FInTime=fadetime;
			m_BGM[trackNo+1].m_Source.Play();
			if(fadetime<=0.0f){
				m_BGM[trackNo+1].m_Source.volume = m_VolumeBGM*volume;
			}else{
				m_BGM[trackNo+1].m_Source.volume =0.0f;
				m_BGM[trackNo+1].m_FStart=Time.realtimeSinceStartup;
			}
			
			// イントロ終了後に本編を再生
			m_BGM[trackNo].m_Source.PlayDelayed(m_ClipBGM_Intro[intIdx].length);
		}else{
			m_BGM[trackNo].m_Source.Play();
		}
		return m_BGM[trackNo].m_Source;
	}
	
	// BGMの停止
	public void StopAllBGM(float fadetime=0.0f)
	{
		for(int trackNo=0;trackNo<m_BGM.Length;trackNo++){
			StopBGM(trackNo,fadetime);
		}
	}
	
	public void StopBGM(int trackNo,float fadetime=0.0f)
	{
		if(trackNo<0 || trackNo>=BGMSOURCE_NUM){
			return ;
		}
		if(!m_BGM[trackNo].m_Source.isPlaying){
			return ;
		}
		if(fadetime<=0.0f){
			m_BGM[trackNo].m_Source.Stop();
			m_BGM[trackNo].m_FOutTime=0.0f;
			m_BGM[trackNo].m_FInTime=0.0f;
		}else if(m_BGM[trackNo].m_FOutTime ==0.0f){
			m_BGM[trackNo].m_FOutTime=fadetime;
			m_BGM[trackNo].m_FStart=Time.realtimeSinceStartup;
		}
	}
	
	public bool isPlaying(int trackNo)
	{
		return m_BGM[trackNo].m_Source.isPlaying;
	}

	// ---------------------------------------------------
	// SE
	// ---------------------------------------------------
	
	// SEの再生
	public AudioSource PlaySE(SNDID.SE idx,float volume=1.0f,bool loop=false)
	{
		int intIdx = (int)idx;
		if(intIdx<0 || intIdx>=m_ClipSE.Length){
			return null;
		}

		// At zero every source is busy, and the sound is skipped with a null result.
		if(m_SEStopSt==0){
			return null;
		}else{
			m_SEStopSt--;
		}

		m_SEStopping[m_SEStopSt].Stop();
		m_SEStopping[m_SEStopSt].clip = m_ClipSE[intIdx];
		m_SEStopping[m_SEStopSt].loop = loop;
		m_SEStopping[m_SEStopSt].volume=m_VolumeSE*volume;

		m_SEStopping[m_SEStopSt].Play();

		// Moves the source from the top of the free stack to the end of the busy list and clears
		// the free slot.
		m_SEPlaying[m_SEPlaySt]=m_SEStopping[m_SEStopSt];
		m_SEStopping[m_SEStopSt]=null;
		m_SEPlaySt++;
		
		return m_SEPlaying[m_SEPlaySt-1];
	}
	
	public AudioSource PlaySyetemVoice(SNDID.SYS_VOICE idx ,float volume=1.0f,SNDID.SYS_VOICE deleyIdx=SNDID.SYS_VOICE.NONE)
	{
		int intIdx = (int)idx;
		if(intIdx<0 || intIdx>=m_ClipVOICE.Length){
			return null;
		}

		if(m_SEStopSt==0){
			return null;
		}else{
			m_SEStopSt--;
		}

		m_SEStopping[m_SEStopSt].Stop();
		m_SEStopping[m_SEStopSt].clip = m_ClipVOICE[intIdx];
		m_SEStopping[m_SEStopSt].loop = false;
		m_SEStopping[m_SEStopSt].volume=m_VolumeSE*volume;

		if(deleyIdx!=SNDID.SYS_VOICE.NONE){
			// The delay equals the length of the other clip, so two calls made in one frame play
			// back to back.
			m_SEStopping[m_SEStopSt].PlayDelayed(m_ClipVOICE[(int)deleyIdx].length);
		}else{
			m_SEStopping[m_SEStopSt].Play();
		}

		m_SEPlaying[m_SEPlaySt]=m_SEStopping[m_SEStopSt];
		m_SEStopping[m_SEStopSt]=null;
		m_SEPlaySt++;
		
		return m_SEPlaying[m_SEPlaySt-1];
	}
	
	public AudioSource PlayCharaVoice(int CharaID,SNDID.CHR_VOICE idx,float volume=1.0f,bool isDelay = false)
	{
		int intIdx = (int)idx;
		if(intIdx<0 || intIdx>=m_ClipCharVOICE.Length){
			return null;
		}

		if(m_SEStopSt==0){
			return null;
		}else{
			m_SEStopSt--;
		}

		m_SEStopping[m_SEStopSt].Stop();
		// Clips are stored in blocks of CHR_VOICE.MAX per character, so clip k of character 1 sits
		// at MAX + k.
		m_SEStopping[m_SEStopSt].clip = m_ClipCharVOICE[CharaID*(int)SNDID.CHR_VOICE.MAX + intIdx];
		m_SEStopping[m_SEStopSt].loop = false;
		m_SEStopping[m_SEStopSt].volume=m_VolumeSE*volume;

		if(isDelay)
			m_SEStopping[m_SEStopSt].PlayDelayed(0.1f);
		else
			m_SEStopping[m_SEStopSt].Play();
		
		m_SEPlaying[m_SEPlaySt]=m_SEStopping[m_SEStopSt];
		m_SEStopping[m_SEStopSt]=null;
		m_SEPlaySt++;
		
		return m_SEPlaying[m_SEPlaySt-1];
	}
	
	// SEの全停止
	public void StopSE()
	{
		// Stops each busy source and pushes it back onto the free stack, which leaves m_SEPlaySt
		// at 0.
		while(m_SEPlaySt>0){
			m_SEPlaySt--;
			m_SEPlaying[m_SEPlaySt].Stop();
			m_SEStopping[m_SEStopSt]=m_SEPlaying[m_SEPlaySt];
			m_SEPlaying[m_SEPlaySt]=null;
			m_SEStopSt++;
		}
	}
	
	// ---------------------------------------------------
	// 中身
	// ---------------------------------------------------
	void Update()
	{
		
		// Fades advance only on tracks that are playing.
		for(int trackNo=0;trackNo<BGMSOURCE_NUM;trackNo++){
			if(m_BGM[trackNo].m_Source.isPlaying){
				float vol = m_VolumeBGM * m_BGM[trackNo].m_Volume;
				if(m_BGM[trackNo].m_FInTime>0){
					
					// The volume grows linearly, e.g. with VolumeBGM 0.3, m_Volume 1 and a 2 s
					// fade it is 0.15 after 1 s, and once it reaches 0.3 it is clamped and the
					// fade ends.
					float ph = Time.realtimeSinceStartup - m_BGM[trackNo].m_FStart;
					m_BGM[trackNo].m_Source.volume = vol*(ph/m_BGM[trackNo].m_FInTime);
					
					if(vol <=m_BGM[trackNo].m_Source.volume ){
						m_BGM[trackNo].m_Source.volume = vol;
						m_BGM[trackNo].m_FInTime=0.0f;
					}
					
				}else if(m_BGM[trackNo].m_FOutTime>0){
					
					// With a 2 s fade, after 0.5 s the volume is 0.3 * (1.5 / 2) = 0.225, and the
					// track stops once this reaches zero or below.
					float ph = Time.realtimeSinceStartup - m_BGM[trackNo].m_FStart;
					m_BGM[trackNo].m_Source.volume = m_VolumeBGM * m_BGM[trackNo].m_Volume*((m_BGM[trackNo].m_FOutTime-ph)/m_BGM[trackNo].m_FOutTime);
					
					if(0.0f >= m_BGM[trackNo].m_Source.volume){
						m_BGM[trackNo].m_Source.Stop();
						m_BGM[trackNo].m_FOutTime=0.0f;
					}
				}
			}
		}
		
		// A finished entry is replaced by the last busy entry and seIdx is not advanced, so the
		// entry moved in is checked as well.
		for(int seIdx=0;seIdx < m_SEPlaySt;){
			if(!m_SEPlaying[seIdx].isPlaying){
	            m_SEStopping[m_SEStopSt] = m_SEPlaying[seIdx];
				m_SEStopSt++;
				m_SEPlaySt--;
				m_SEPlaying[seIdx]=m_SEPlaying[m_SEPlaySt];
				m_SEPlaying[m_SEPlaySt]=null;
			}else{
				seIdx++;
			}
		}
	}
}
