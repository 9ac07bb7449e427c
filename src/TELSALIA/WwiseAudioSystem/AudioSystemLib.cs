using UnityEngine;

namespace TELSALIA.WwiseAudioSystem
{
	/// <summary>
	/// オーバーライド用
	/// </summary>
	public class AudioSystemLib : AudioSystemLibBase
	{
	}
}
