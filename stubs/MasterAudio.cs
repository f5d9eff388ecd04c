// Stand-in for the MasterAudio plug-in (DarkTonic.MasterAudio): an audio device is not here, so
// it prints what would sound.
using System;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio : MonoBehaviour
	{
		public static void PlaySound(string sType)
		{
			Console.WriteLine("[MasterAudio] play " + sType);
		}

		public static void StopBus(string busName)
		{
			Console.WriteLine("[MasterAudio] stop bus " + busName);
		}
	}
}
