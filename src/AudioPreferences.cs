/// <summary>
/// Holds music and sound volume levels and their mute flags.
/// </summary>
public class AudioPreferences
{
	public float MusicVolume;
	public float SoundVolume;
	public bool MuteMusic;
	public bool MuteSound;

	public AudioPreferences() { }
}
