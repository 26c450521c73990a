/*
 * Global audio hub reached through the static instance. Awake builds child objects for one looping
 * BGM source, one system source and a pool of SFX sources, and the other methods play clips on
 * them. SFX clips are indexed by the Sfx enum value, and Hit and Melee pick one of two adjacent
 * clips at random.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    [Header("#BGM")]
    public AudioClip bgmClip;
    public float bgmVolume;
    private AudioSource bgmPlayer;
    private AudioHighPassFilter bgmEffect;      // 소리 흐릿하게 만들기 - Hit, Dead 시 True

    [Header("#SFX")]
    public AudioClip[] sfxClips;                // 오디오 클립이 다수이기 때문에
    public float sfxVolume;
    public int channels;
    private AudioSource[] sfxPlayers;
    private int channelIndex;

    [Header("#SystemSound")]
    public AudioClip[] sysClip;                 // [0] GameOver, [1] Victory
    public float sysVolume;
    private AudioSource sysPlayer;

    public enum Sfx
    {
        /// <summary>
        /// Values are indices into sfxClips. Hit and Melee leave a gap after them so the next index
        /// holds their second variant: Hit uses 1 and 2, Melee 4 and 5.
        /// </summary>
        Dead, Hit, LevelUp = 3, Melee, Range = 6, Select
    }

    private void Awake()
    {
        instance = this;        // 자기 자신 등록
        // Init reads bgmVolume, channels and the volumes, so these serialized values must be set
        // before Awake. Camera.main must exist and carry an AudioHighPassFilter for EffectBgm.
        Init();
    }
    private void Init()
    {
        GameObject bgmObject = new GameObject("BgmPlayer");     // 배경음악은 하나기에 효율성으로 따로 사용해줌 - 하나가 끝나면 끝나고 처음으로 와서
        bgmObject.transform.parent = transform;                 // bgm 오브젝트까지 자식 추가
        bgmPlayer = bgmObject.AddComponent<AudioSource>();
        bgmPlayer.playOnAwake = false;      // 시작하지 마시오
        bgmPlayer.loop = true;      // 반복하시오
        bgmPlayer.volume = bgmVolume;   
        bgmPlayer.clip = bgmClip;
        bgmEffect = Camera.main.GetComponent<AudioHighPassFilter>();    // 카메라 안 GetComponset<AudioHighPassFilter> 담기

        GameObject sysObject = new GameObject("SysPlayer");
        sysObject.transform.parent = transform;
        sysPlayer = sysObject.AddComponent<AudioSource>();
        sysPlayer.playOnAwake = false;
        sysPlayer.volume = sysVolume;

        GameObject sfxObject = new GameObject("SfxPlayer");     // 이펙트 {채널} 개고 
        sfxObject.transform.parent = transform;
        // All SFX sources sit on one object; with channels at 0, PlaySfx plays nothing.
        sfxPlayers = new AudioSource[channels];

        for (int i = 0; i < channels; i++)      // 채널만큼 플레이어 셋팅
        {
            sfxPlayers[i] = sfxObject.AddComponent<AudioSource>();
            sfxPlayers[i].playOnAwake = false;
            // Bypassing listener effects keeps the camera's high-pass filter on the music only.
            sfxPlayers[i].bypassListenerEffects = true;
            sfxPlayers[i].volume = sfxVolume;
        }
    }
    public void PlaySfx (Sfx sfx)   // Sfx sfx 라는 Sfx 안에 있는 타입(={"Select", etc...})으로 중첩 가능
    {                               // sfxPlayers[]은 Init()에서 채널 만큼 생성해놨기에 AudioSource
        // Scans from the last used channel and takes the first idle source. If every channel is
        // busy, the sound is dropped. For example, with 4 channels and channelIndex 2, it tries 2,
        // 3, 0, 1.
        for(int i = 0; i < channels; i++)
        {
            int loopIndex = (i + channelIndex) % channels;
            if (sfxPlayers[loopIndex].isPlaying)
                continue;
            
            int ranIndex = 0;

            if (sfx == Sfx.Hit || sfx == Sfx.Melee)
            {
                ranIndex = Random.Range(0, 2);
            }
            
            // Stores the chosen channel so the next search starts there.
            channelIndex = loopIndex;
            sfxPlayers[loopIndex].clip = sfxClips[(int)sfx + ranIndex];

            sfxPlayers[loopIndex].Play();
            break;
        }
    }
    public void PlaySys(bool isWin)
    {
        if(isWin)
        {
            // sysClip must hold at least two clips.
            sysPlayer.clip = sysClip[1]; 
        }
        else
        {
            sysPlayer.clip = sysClip[0];
        }
        sysPlayer.Play();
    }
    public void PlayBgm(bool isPlay)
    {
        if (isPlay)
            bgmPlayer.Play();
        else
            bgmPlayer.Stop();
    }
    public void EffectBgm(bool isPlay)
    {
        bgmEffect.enabled = isPlay;     
    }
}
