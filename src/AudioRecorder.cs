/*
 * Sends 16 kHz PCM audio to the Baidu speech recognizer and stores the recognized text in a static
 * field.
 */
using Baidu.Aip.Speech;
using Newtonsoft.Json.Linq;

/// <summary>
/// 语音识别
/// </summary>
public class AudioRecorder
{
	private readonly Asr asr;
	
	/// <summary>
	/// Static and overwritten on every AsrData call, so all instances share only the latest result.
	/// </summary>
	public static string WORDS = string.Empty;

	/// <summary>
	/// 无参构造函数
	/// </summary>
	public AudioRecorder()
	{
	 
		//创建识别对象
		asr = new Asr("YOUR_APP_ID", "YOUR_API_KEY", "YOUR_SECRET_KEY");
	}


	/// <param name="data">语音数据</param>
	public void AsrData(byte[] data)
	{
		//识别16k采样率的pcm语音，取第一条结果
		JObject result = asr.Recognize(data, "pcm", 16000, null);
		WORDS = result["result"][0].ToString();
	}

	

   
}
