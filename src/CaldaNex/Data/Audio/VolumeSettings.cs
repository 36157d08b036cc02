/*
 * Immutable event arguments carrying effect and music volume levels plus three mute flags; the
 * constructor takes both volumes first, then the global, effect and music mute flags.
 */
using System;

namespace CaldaNex.Data.Audio
{
	public sealed class VolumeSettings : EventArgs
	{
		public readonly bool  Mute;
		public readonly float EffectVolume;
		public readonly float MusicVolume;
		public readonly bool  MuteEffects;
		public readonly bool  MuteMusic;

		public VolumeSettings(float effectVolume, float musicVolume, bool mute, bool muteEffects, bool muteMusic)
		{
			EffectVolume = effectVolume;
			MusicVolume  = musicVolume;
			Mute         = mute;
			MuteEffects  = muteEffects;
			MuteMusic    = muteMusic;
		}
	}
}
