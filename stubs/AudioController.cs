// Stand-in for the audio plug-in (AudioController, iAudio): it keeps which names play; nothing is heard.
using System.Collections.Generic;
using Gokit;

public class iAudio : Singleton<iAudio> { }

public static class AudioController
{
    static readonly HashSet<string> s_playing = new HashSet<string>();
    static string s_music;
    public static void Play(string name) { s_playing.Add(name); }
    public static void Stop(string name) { s_playing.Remove(name); }
    public static bool IsPlaying(string name) { return s_playing.Contains(name); }
    public static void PlayMusic(string name) { s_music = name; Play(name); }
    public static void StopMusic() { if (s_music != null) Stop(s_music); }
}
