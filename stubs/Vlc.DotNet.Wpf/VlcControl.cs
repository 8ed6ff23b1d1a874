// Stand-in for the Vlc.DotNet.Wpf and Vlc.DotNet.Core packages, which NuGet does not serve here.
// It is not a player: it decodes and renders nothing. It holds only what ValnoRo calls, keeps the
// player's state (media, playing or paused, time, volume) and raises the matching events, so the
// main window's controls run against it. With nothing decoded it has no audio or subtitle tracks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using Vlc.DotNet.Core.Interops.Signatures;

namespace Vlc.DotNet.Core.Interops.Signatures
{
    public enum MediaStates
    {
        NothingSpecial,
        Opening,
        Buffering,
        Playing,
        Paused,
        Stopped
    }
}

namespace Vlc.DotNet.Core
{
    public class VlcMediaPlayerStoppedEventArgs : EventArgs { }
    public class VlcMediaPlayerEncounteredErrorEventArgs : EventArgs { }
    public class VlcMediaPlayerPlayingEventArgs : EventArgs { }
    public class VlcMediaPlayerPausedEventArgs : EventArgs { }
    public class VlcMediaPlayerLengthChangedEventArgs : EventArgs { }
    public class VlcMediaPlayerMediaChangedEventArgs : EventArgs { }
    public class VlcMediaPlayerPositionChangedEventArgs : EventArgs { }
    public class VlcMediaPlayerSeekableChangedEventArgs : EventArgs { }
    public class VlcMediaPlayerChapterChangedEventArgs : EventArgs { }
    public class VlcMediaPlayerAudioVolumeEventArgs : EventArgs { }

    public class VlcMediaPlayerLogEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class TrackDescription
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    public class TrackList
    {
        public IEnumerable<TrackDescription> All { get; } = new List<TrackDescription>();
        public TrackDescription Current { get; set; }
    }

    public class AudioManagement
    {
        private readonly VlcMediaPlayer player;
        private int volume = 100;

        internal AudioManagement(VlcMediaPlayer player)
        {
            this.player = player;
        }

        public TrackList Tracks { get; } = new TrackList();

        public int Volume
        {
            get { return volume; }
            set
            {
                volume = value;
                player.RaiseAudioVolume();
            }
        }
    }

    public class VlcMediaPlayer
    {
        private string media;
        private long time;

        public VlcMediaPlayer()
        {
            Audio = new AudioManagement(this);
        }

        public event EventHandler<VlcMediaPlayerAudioVolumeEventArgs> AudioVolume;
        public event EventHandler<VlcMediaPlayerMediaChangedEventArgs> MediaChanged;
        public event EventHandler<VlcMediaPlayerSeekableChangedEventArgs> SeekableChanged;
        public event EventHandler<VlcMediaPlayerPositionChangedEventArgs> PositionChanged;
        public event EventHandler<VlcMediaPlayerLengthChangedEventArgs> LengthChanged;
        public event EventHandler<VlcMediaPlayerPlayingEventArgs> Playing;
        public event EventHandler<VlcMediaPlayerPausedEventArgs> Paused;
        public event EventHandler<VlcMediaPlayerChapterChangedEventArgs> ChapterChanged;
        public event EventHandler<VlcMediaPlayerEncounteredErrorEventArgs> EncounteredError;

        public MediaStates State { get; private set; } = MediaStates.NothingSpecial;
        /// <summary>
        /// Never set here, so it stays 0 after SetMedia and Play, unlike Vlc.DotNet, which reports
        /// the media's length once it is known.
        /// </summary>
        public long Length { get; private set; }
        public int Spu { get; } = -1;
        public AudioManagement Audio { get; }
        public TrackList SubTitles { get; } = new TrackList();

        public long Time
        {
            get { return time; }
            set
            {
                time = value;
                PositionChanged?.Invoke(this, new VlcMediaPlayerPositionChangedEventArgs());
            }
        }

        public void SetMedia(string mrl)
        {
            media = mrl;
            time = 0;
            State = MediaStates.NothingSpecial;
            MediaChanged?.Invoke(this, new VlcMediaPlayerMediaChangedEventArgs());
        }

        public void Play()
        {
            if (media == null) return;
            // Goes to Playing at once and raises Playing on the calling thread, unlike Vlc.DotNet,
            // where playback starts asynchronously and events come from libvlc's own threads.
            State = MediaStates.Playing;
            Playing?.Invoke(this, new VlcMediaPlayerPlayingEventArgs());
        }

        public void Pause()
        {
            if (State == MediaStates.Playing)
            {
                State = MediaStates.Paused;
                Paused?.Invoke(this, new VlcMediaPlayerPausedEventArgs());
            }
            else if (State == MediaStates.Paused)
            {
                Play();
            }
        }

        internal void RaiseAudioVolume()
        {
            AudioVolume?.Invoke(this, new VlcMediaPlayerAudioVolumeEventArgs());
        }

        public bool IsPlaying()
        {
            return State == MediaStates.Playing;
        }
    }
}

namespace Vlc.DotNet.Wpf
{
    public class VlcVideoSourceProvider
    {
        public Vlc.DotNet.Core.VlcMediaPlayer MediaPlayer { get; private set; }

        /// <summary>
        /// Ignores the directory and the options, unlike Vlc.DotNet, which loads the native libvlc
        /// from that directory and passes the options to it.
        /// </summary>
        public void CreatePlayer(DirectoryInfo vlcLibDirectory, params string[] options)
        {
            MediaPlayer = new Vlc.DotNet.Core.VlcMediaPlayer();
        }
    }

    public class VlcControl : Control
    {
        public VlcVideoSourceProvider SourceProvider { get; } = new VlcVideoSourceProvider();
    }
}
