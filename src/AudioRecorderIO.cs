using Baidu.Aip.Speech;
using UnityEngine;

/// <summary>
/// 音频文件
/// </summary>
public class AudioRecorderIO : MonoBehaviour
{
    /// <summary>
    /// 采样率
    /// </summary>
    private const int samplingRate = 44100;

    //声音片段
    private AudioClip mAudioClip;

    /// <summary>
    /// 声音源
    /// </summary>
    private AudioSource mAudioSource= null;

    public string mess = string.Empty;


    // Use this for initialization
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 录制声音
    /// </summary>
    public void Recording(int second)
    {
        string[] micNames = Microphone.devices;

        // Start recording; remove any previous recordings.
        if (micNames.Length == 0)
        {
            // With no microphone, mAudioClip keeps any earlier clip.
            return;
        }
        // Number of microphones found, as text.
        mess = micNames.Length.ToString();
        // Null means the default device. Any running recording is ended before a new one starts.
        Microphone.End(null);
        // No looping: recording stops after the given number of seconds. For example, 5 s at 44100
        // Hz gives a 220500-sample clip.
        mAudioClip = Microphone.Start(null, false,second, samplingRate);
    }
    /// <summary>
    /// 播放录音
    /// </summary>    
    public void PlayRecord()
    {
        // Ends recording first, so playback uses what was captured so far.
        StopRecord();
        //没有录音（例如没有麦克风）时不播放
        if (mAudioClip != null)
        {
            AudioSource.PlayClipAtPoint(mAudioClip, Vector3.zero);
        }

    }
    /// <summary>
    /// 停止录音
    /// </summary>
    public void StopRecord()
    {
        // Sample position in the clip. Divided by the rate it gives seconds, e.g. 88200 / 44100 =
        // 2.
        int lastSample = Microphone.GetPosition(null);
        float  length;
        if (Microphone.IsRecording(null))
            length = lastSample / samplingRate;
        else
            length = 30;//1秒=44100(单位)         
        Microphone.End(null); //关闭麦克风设备 
        if (length < 1.0f)
            Debug.Log("录音时间短");

    }







}
