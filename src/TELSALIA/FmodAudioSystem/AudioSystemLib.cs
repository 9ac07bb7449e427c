/*
 * Declares AudioSystemLib as an empty subclass of AudioSystemLibBase that adds no members.
 */
using UnityEngine;

namespace TELSALIA.FmodAudioSystem
{
	public class AudioSystemLib : AudioSystemLibBase
	{
    }
}
