/*
 * Shows a libvlc video player beside a browsable list of live and on-demand categories and streams
 * loaded through XtreamApi. Window_Loaded starts a worker thread, getApiShit, which downloads the
 * lists, counts the streams in each category and then switches to the UI thread to show the
 * combined category list. Double-clicking a category narrows the list to its streams, and
 * double-clicking a stream builds a URL from the login entry and plays it. Player event handlers
 * update the play icon, seek slider, time label and volume slider through Dispatcher.Invoke.
 * Closing takes two steps: the first request is cancelled and playback paused, then a one-second
 * timer closes the window once the player has left its playing states and shows the login form.
 */
using FontAwesome.WPF;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Vlc.DotNet.Core;
using Vlc.DotNet.Core.Interops;
using Vlc.DotNet.Core.Interops.Signatures;
using Vlc.DotNet.Wpf;

namespace ValnoRo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Login details whose Url, Username and Password are handed to XtreamApi in Window_Loaded
        /// and also used to build play URLs, so the field must be set before the window loads.
        /// </summary>
        public loginItem entry;
        public XtreamApi api;
        /// <summary>
        /// Set to true only at the end of a getApiShit run that got through all four API calls.
        /// </summary>
        bool getapishitsuccess = false;


        /// <summary>
        /// Category lists whose Count values are increased in getApiShit, once for each stream
        /// whose CategoryID matches.
        /// </summary>
        List<lvItem> liveCategories;
        List<lvItem> vodCategories;
        List<lvItem> seriesCategories;

        /// <summary>
        /// Stream lists that ListView_MouseDoubleClick filters by CategoryID when a category is
        /// opened.
        /// </summary>
        List<lvItem> liveStreams;
        List<lvItem> vodStreams;
        List<lvItem> series;

        /// <summary>
        /// Type of the item last chosen for playback. Live hides the seek controls and disables
        /// play/pause.
        /// </summary>
        lvType currentMediaType = lvType.Any;
        string playUrl = null;
        /// <summary>
        /// Flags for the two-step close. close_started is set by the first Closing request.
        /// close_finished is set by the timer just before it calls Close again, so that the second
        /// Closing opens the login form.
        /// </summary>
        bool close_started = false;
        bool close_finished = false;

        /// <summary>
        /// Volume saved by toggleMute before muting and restored on unmute. It starts at 0, so
        /// unmuting before any mute leaves the volume at 0.
        /// </summary>
        int prevVol = 0;

        /// <summary>
        /// While a slider is being dragged, the player event handlers leave its value alone so the
        /// thumb does not jump under the mouse.
        /// </summary>
        bool sldTrackDragging = false;
        bool sldAudioDragging = false;

        /// <summary>
        /// Ticks once a second for the whole life of the window and drives the close sequence after
        /// close_started is set.
        /// </summary>
        DispatcherTimer dispatcherTimer;

        /// <summary>
        /// Layout values that toggleFullScreen saves when it enters full screen, so that leaving
        /// full screen can put the window back where it was.
        /// </summary>
        double defWidth;
        double defHeight;
        double defLeft;
        double defTop;
        double defVLCWidth;
        double defVLCHeight;
        double defVLCLeft;
        double defVLCTop;
        Thickness defMargin;
        Thickness defVLCMargin;
        Brush defBg;


        public MainWindow()
        {
            // Creates the named controls, so it must run before vlcPlayer or any slider is touched
            // below.
            InitializeComponent();
            // MyHandler receives exceptions that nothing else catches, including those thrown on
            // the getApiShit worker thread.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(MyHandler);
            var myAssemblyInfo = Assembly.GetEntryAssembly();
            var currentDir = new FileInfo(myAssemblyInfo.Location).DirectoryName;
            // Picks the native libvlc folder by process bitness. IntPtr.Size is 4 in a 32-bit
            // process, giving <exe dir>\libvlc\win-x86. Otherwise it gives <exe
            // dir>\libvlc\win-x64.
            var libDirectory = new DirectoryInfo(System.IO.Path.Combine(System.IO.Path.Combine(currentDir, "libvlc"), IntPtr.Size == 4 ? "win-x86" : "win-x64"));



			// libvlc command-line options applied when the player is created: a logger interface
			// and verbosity level 2.
			var options = new string[]
			{
				// VLC options can be given here. Please refer to the VLC command line documentation.
                "--extraintf=logger","--verbose=2"
			};

            // SourceProvider.MediaPlayer is created by this call, so every subscription below must
            // come after it.
            vlcPlayer.SourceProvider.CreatePlayer(libDirectory, options);
            // The handlers that touch controls wrap their work in Dispatcher.Invoke so that the
            // updates run on the UI thread.
            vlcPlayer.SourceProvider.MediaPlayer.AudioVolume += MediaPlayer_AudioVolume;
            vlcPlayer.SourceProvider.MediaPlayer.MediaChanged += MediaPlayer_MediaChanged;
            vlcPlayer.SourceProvider.MediaPlayer.SeekableChanged += MediaPlayer_SeekableChanged;
            vlcPlayer.SourceProvider.MediaPlayer.PositionChanged += MediaPlayer_PositionChanged;
            vlcPlayer.SourceProvider.MediaPlayer.LengthChanged += MediaPlayer_LengthChanged;
            vlcPlayer.SourceProvider.MediaPlayer.Playing += MediaPlayer_Playing;
            vlcPlayer.SourceProvider.MediaPlayer.Paused += MediaPlayer_Paused;
            vlcPlayer.SourceProvider.MediaPlayer.ChapterChanged += MediaPlayer_ChapterChanged;
            vlcPlayer.SourceProvider.MediaPlayer.EncounteredError += MediaPlayer_EncounteredError;






            sldAudio.ValueChanged += sldAudio_ValueChanged;

            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 1);
            dispatcherTimer.Start();
        }

        private void MediaPlayer_Stopped(object sender, VlcMediaPlayerStoppedEventArgs e)
        {
        }

        /// <summary>
        /// Writes the message, stack trace and inner exception to exceptions.txt in the working
        /// directory. WriteAllText replaces the file, so only the latest exception is kept, and a
        /// copy also goes to the console.
        /// </summary>
        private static void MyHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception ex = (Exception)args.ExceptionObject;
            File.WriteAllText("exceptions.txt", ex.Message + "\n" + ex.StackTrace + "\n" + ex.InnerException?.ToString() + "\n\n");
            Console.WriteLine("MyHandler caught : " + ex.Message);
        }

        /// <summary>
        /// Runs on a worker thread. The four lists are fetched in order, and a WebException from
        /// any of the calls shows an error box, closes the window and returns before the counting
        /// step. Other exception types are not caught here.
        /// </summary>
        private void getApiShit()
        {
            
            try
            {
                liveCategories = api.getStreamCategories();
                vodCategories = api.getVodCategories();
                liveStreams = api.getStreams();
                vodStreams = api.getVods();
            }
            catch (WebException ex)
            {
                // The message box and Close must run on the UI thread. Invoke blocks this worker
                // until both have finished.
                Dispatcher.Invoke(() =>
                {
                    MessageBox.Show(this, "Bağlantı kurulamadı.\nLütfen giriş bilgileri, üyeliğinizin son kullanma tarihi gibi bilgileri kontrol edip ardından tekrar deneyiniz.\n" + ex.Message);
                    this.Close();
                });
                return;
            }
            
            // Tallies streams per category by ID. For example, three live streams with CategoryID
            // 7 add 3 to category 7's Count. A stream whose category is not in the list is
            // skipped.
            foreach (var item in liveStreams)
            {
                var category = liveCategories.FirstOrDefault(x => x.ID == item.CategoryID);
                if (category != null) category.Count += 1;
            }
            foreach (var item in vodStreams)
            {
                var category = vodCategories.FirstOrDefault(x => x.ID == item.CategoryID);
                if (category != null) category.Count += 1;
            }

            // The lists are assigned before this point, so allCats sees the finished counts when
            // it binds them, and the loading overlay is hidden only after that.
            this.Dispatcher.Invoke(() =>
            {
                allCats();
                grdLoading.Visibility = System.Windows.Visibility.Collapsed;
            });
            getapishitsuccess = true;
        }

        /// <summary>
        /// Shows the loading overlay and hands the API work to a separate thread so the window
        /// stays responsive while the lists download.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            grdLoading.Visibility = System.Windows.Visibility.Visible;

            api = new XtreamApi();
            api.login = entry;
            Thread thread = new Thread(getApiShit);
            thread.Start();
        }


        /// <summary>
        /// Builds a new list of live categories followed by VOD categories and binds it. Back is
        /// disabled because this is the top level.
        /// </summary>
        private void allCats()
        {
            var joined = new List<lvItem>();
            joined.AddRange(liveCategories);
            joined.AddRange(vodCategories);
            lblCatN.Content = "Kategoriler";
            lvItems.ItemsSource = joined;
            btnBack.IsEnabled = false;
        }





        /// <summary>
        /// The item comes from the DataContext of the element under the mouse, so a double-click on
        /// empty space gives null and does nothing. A category replaces the list with its streams.
        /// A stream builds a URL and starts playback. Any other type reaches default, which leaves
        /// arr empty, so the list is cleared and Back is enabled.
        /// </summary>
        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = ((FrameworkElement)e.OriginalSource).DataContext as lvItem;
            List<lvItem> arr = new List<lvItem>();

            bool is_video = false;

            if (item != null)
            {
                switch (item.Typ)
                {
                    case lvType.LiveCategory:
                        lblCatN.Content = item.Name;
                        arr = liveStreams.FindAll(x => x.CategoryID == item.ID);
                        break;
                    case lvType.Live:
                        is_video = true;

                        // Live URL layout is base/user/pass/id. For example, Url "base", user "u",
                        // pass "p" and ID 42 give "base/u/p/42".
                        playUrl = String.Format("{0}/{1}/{2}/{3}", entry.Url, entry.Username, entry.Password, item.ID);
                        currentMediaType = item.Typ;
                        break;

                    case lvType.VodCategory:
                        lblCatN.Content = item.Name;
                        arr = vodStreams.FindAll(x => x.CategoryID == item.ID);
                        break;
                    case lvType.Vod:
                        is_video = true;
                        // VOD URLs add a movie segment and the container extension. The same
                        // values with extension mkv give "base/movie/u/p/42.mkv".
                        playUrl = String.Format("{0}/movie/{1}/{2}/{3}.{4}", entry.Url, entry.Username, entry.Password, item.ID, item.ContainerExtension);
                        currentMediaType = item.Typ;
                        break;



                    case lvType.SeriesCategory:
                        lblCatN.Content = item.Name;
                        arr = series.FindAll(x => x.CategoryID == item.ID);
                        break;

                    default:
                        break;
                }
                // Only a navigation step rebinds the list. Playback leaves the current list on
                // screen.
                if (!is_video)
                {
                    lvItems.ItemsSource = arr;
                    btnBack.IsEnabled = true;
                }
                else
                {
                    if (is_video)
                    {

                        // Live streams get no seek slider, duration label or track button. Every
                        // other type shows them.
                        sldTrack.Visibility = currentMediaType != lvType.Live ? Visibility.Visible : Visibility.Collapsed;
                        lblDuration.Visibility = sldTrack.Visibility;
                        btnSubDub.Visibility = sldTrack.Visibility;


                        btnPlayPause.IsEnabled = currentMediaType != lvType.Live;

                        // SetMedia followed by Play replaces whatever was playing before.
                        vlcPlayer.SourceProvider.MediaPlayer.SetMedia(playUrl);
                        vlcPlayer.SourceProvider.MediaPlayer.Play();
                    }
                }
            }
        }

        /// <summary>
        /// The first request is cancelled after pausing the player, unless it is already paused.
        /// The timer then finishes the close. A second request is not cancelled. It opens the login
        /// form only when the timer set close_finished, so a user closing again before the timer
        /// does closes the window without showing the login form.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!this.close_started)
            {
                this.close_started = true;

                if (!vlcPlayer.SourceProvider.MediaPlayer.State.Equals(MediaStates.Paused))
                {
                    vlcPlayer.SourceProvider.MediaPlayer.Pause();
                }

                e.Cancel = true;
            }
            else
            {
                if (this.close_finished)
                {
                    var l = new frmLogin();
                    l.Show();
                }
            }
        }

        private void MediaPlayer_Log(object sender, VlcMediaPlayerLogEventArgs e)
        {
            Console.WriteLine(e.Message);
        }

        private void MediaPlayer_EncounteredError(object sender, VlcMediaPlayerEncounteredErrorEventArgs e)
        {
            Console.WriteLine(e.ToString());
        }

        /// <summary>
        /// The state is logged on every tick. Once a close has started, each tick pauses again
        /// while the player is playing, opening or buffering. The first tick that finds another
        /// state stops the timer and sets close_finished before calling Close, so that Closing lets
        /// the close through. Exceptions are swallowed so that a failing tick cannot end the timer
        /// loop.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                Console.WriteLine(vlcPlayer.SourceProvider.MediaPlayer.State);
                if (this.close_started)
                {
                    var state = vlcPlayer.SourceProvider.MediaPlayer.State;
                    if (state.Equals(MediaStates.Playing) || state.Equals(MediaStates.Opening) || state.Equals(MediaStates.Buffering))
                    {
                        vlcPlayer.SourceProvider.MediaPlayer.Pause();
                    }
                    else
                    {
                        this.dispatcherTimer.Stop();
                        this.close_finished = true;
                        this.Close();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Converts milliseconds to HH:MM:SS, dropping any leftover milliseconds. For example,
        /// 3,725,000 ms is 3725 s, which gives h=1, leaves 125, gives m=2 and s=5, so the result is
        /// "01:02:05". Hours are not wrapped at 24.
        /// </summary>
        public string longToTime(long time)
        {
            time = time / 1000;
            long h = time / 3600;
            time = time - (h * 3600);
            long m = time / 60;
            time = time - (m * 60);
            long s = time;

            return h.ToString("D2") + ":" + m.ToString("D2") + ":" + s.ToString("D2");
        }





        private void MediaPlayer_Playing(object sender, VlcMediaPlayerPlayingEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                faPlayPause.Icon = FontAwesomeIcon.Pause;
            }));
        }

        private void MediaPlayer_Paused(object sender, VlcMediaPlayerPausedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                faPlayPause.Icon = FontAwesomeIcon.Play;
            }));
        }

        /// <summary>
        /// The maximum is set in milliseconds, the same unit as Time in PositionChanged, so the
        /// slider value and its maximum compare directly.
        /// </summary>
        private void MediaPlayer_LengthChanged(object sender, VlcMediaPlayerLengthChangedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                sldTrack.Maximum = vlcPlayer.SourceProvider.MediaPlayer.Length;
            }));
        }

        private void MediaPlayer_MediaChanged(object sender, VlcMediaPlayerMediaChangedEventArgs e)
        {
        }

        /// <summary>
        /// Reads the player's Time in milliseconds rather than the position fraction carried in the
        /// event. The label shows "elapsed / total" through longToTime.
        /// </summary>
        private void MediaPlayer_PositionChanged(object sender, VlcMediaPlayerPositionChangedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (!sldTrackDragging)
                {
                    sldTrack.Value = vlcPlayer.SourceProvider.MediaPlayer.Time;
                    lblDuration.Content = this.longToTime(vlcPlayer.SourceProvider.MediaPlayer.Time) + " / " + this.longToTime(vlcPlayer.SourceProvider.MediaPlayer.Length);
                }
            }));
        }

        private void MediaPlayer_SeekableChanged(object sender, VlcMediaPlayerSeekableChangedEventArgs e)
        {
        }

        private void MediaPlayer_ChapterChanged(object sender, VlcMediaPlayerChapterChangedEventArgs e)
        {
        }

        /// <summary>
        /// With no argument, the target is worked out from WindowStyle: any style other than None
        /// means enter full screen. Entering saves the current layout, covers the primary screen
        /// from 0,0 and hides the right panel. Leaving restores the saved window position and size
        /// but sets playerHolder to a fixed 800x600 and colVideo to 820, so it depends on an
        /// earlier entry having filled the saved fields.
        /// </summary>
        public void toggleFullScreen(bool? fc = null)
        {
            Console.WriteLine(this.WindowStyle);
            if (!fc.HasValue)
            {
                fc = this.WindowStyle != WindowStyle.None;
            }
            // Equals(true) on the nullable is true only when fc holds true.
            if (fc.Equals(true))
            {
                defBg = this.Background;
                this.Background = new SolidColorBrush(Colors.Black);
                vlcPlayer.HorizontalAlignment = HorizontalAlignment.Center;
                vlcPlayer.HorizontalContentAlignment = HorizontalAlignment.Center;
                this.WindowStyle = WindowStyle.None;
                this.ResizeMode = ResizeMode.NoResize;

                // These values are saved before the assignments below overwrite them, and the else
                // branch reads them back.
                defMargin = playerHolder.Margin;
                defLeft = this.Left;
                defTop = this.Top;
                defWidth = this.Width;
                defHeight = this.Height;

                defVLCMargin = vlcPlayer.Margin;
                defVLCWidth = vlcPlayer.Width;
                defVLCHeight = vlcPlayer.Height;

                this.Left = 0;
                this.Top = 0;
                // SystemParameters gives the primary screen size in device-independent units, so
                // the window covers only the primary monitor.
                this.Width = SystemParameters.PrimaryScreenWidth;
                this.Height = SystemParameters.PrimaryScreenHeight;

                vlcPlayer.Width = this.Width;
                vlcPlayer.Height = this.Height;

                playerHolder.Margin = new Thickness(0);
                playerHolder.Width = Double.NaN;
                playerHolder.Height = Double.NaN;
                playerHolder.HorizontalAlignment = HorizontalAlignment.Center;


                grdRight.Visibility = Visibility.Collapsed;

                // Collapsing colV and letting colVideo size itself gives the video column all of
                // the space.
                colVideo.Width = GridLength.Auto;
                colV.Width = new GridLength(0);
            }
            else
            {
                this.Background = defBg;
                this.WindowStyle = WindowStyle.SingleBorderWindow;
                this.ResizeMode = ResizeMode.NoResize;


                this.Left = defLeft;
                this.Top = defTop;
                this.Width = defWidth;
                this.Height = defHeight;

                vlcPlayer.Width = defVLCWidth;
                vlcPlayer.Height = defVLCHeight;

                playerHolder.Margin = defMargin;
                // Fixed sizes are set here instead of any saved holder size.
                playerHolder.Width = 800;
                playerHolder.Height = 600;
                playerHolder.HorizontalAlignment = HorizontalAlignment.Left;

                grdRight.Visibility = Visibility.Visible;
                colVideo.Width = new GridLength(820);
                colV.Width = GridLength.Auto;
            }
        }
        /// <summary>
        /// IsPlaying decides the action. Anything other than playing, such as paused or stopped,
        /// leads to Play.
        /// </summary>
        public void togglePlayPause()
        {
            Console.WriteLine(vlcPlayer.SourceProvider.MediaPlayer.Spu);
            if (vlcPlayer.SourceProvider.MediaPlayer.IsPlaying() == true)
            {
                vlcPlayer.SourceProvider.MediaPlayer.Pause();
            } else
            {
                vlcPlayer.SourceProvider.MediaPlayer.Play();
            }
        }
        /// <summary>
        /// Rebuilds the audio and subtitle button stacks from the player's current tracks. The
        /// selected track's button gets style btn3 and is disabled. The others get btn2 and stay
        /// clickable. Each button's Tag holds its track ID, which the click handlers use to find
        /// the track. The method runs again after every selection so that the highlight follows the
        /// choice.
        /// </summary>
        public void fillLangShit()
        {
            var audios = vlcPlayer.SourceProvider.MediaPlayer.Audio.Tracks.All.ToArray();
            stkAudios.Children.Clear();
            foreach (var item in audios)
            {
                var btn = new Button();
                bool enabled = vlcPlayer.SourceProvider.MediaPlayer.Audio.Tracks.Current.ID == item.ID;
                btn.Style = enabled ? this.FindResource("btn3") as Style : this.FindResource("btn2") as Style;
                btn.IsEnabled = !enabled;

                btn.Content = item.Name;
                btn.Tag = item.ID;
                btn.Click += AudioBtn_Click;
                stkAudios.Children.Add(btn);
            }

            var subtitles = vlcPlayer.SourceProvider.MediaPlayer.SubTitles.All.ToArray();

            stkSubtitles.Children.Clear();
            Console.WriteLine("SUBSHIT");
            // The try keeps a failure while reading the current subtitle for this log line from
            // ending the method.
            try
            {
                Console.WriteLine($"{vlcPlayer.SourceProvider.MediaPlayer.SubTitles.Current.ID} {vlcPlayer.SourceProvider.MediaPlayer.SubTitles.Current.Name}");
            }
            catch (Exception) { }
            foreach (var item in subtitles)
            {
                var btn = new Button();
                bool enabled = vlcPlayer.SourceProvider.MediaPlayer.SubTitles.Current.ID == item.ID;
                btn.Style = enabled ? this.FindResource("btn3") as Style : this.FindResource("btn2") as Style;
                btn.IsEnabled = !enabled;

                btn.Content = item.Name;
                btn.Tag = item.ID;
                Console.WriteLine($"{item.ID} {item.Name}");
                btn.Click += SubtitleBtn_Click;
                stkSubtitles.Children.Add(btn);
            }
        }
        /// <summary>
        /// The buttons are rebuilt before the panel is shown so they match the current tracks.
        /// </summary>
        public void toggleLanguageThingy()
        {
            if (grdLanguage.Visibility == Visibility.Collapsed)
            {
                this.fillLangShit();
                grdLanguage.Visibility = Visibility.Visible;
            }
            else
            {
                grdLanguage.Visibility = Visibility.Collapsed;
                // Focus goes back to the player so that the shortcuts in vlcPlayer_KeyDown work
                // again.
                vlcPlayer.Focus();
            }
        }

        /// <summary>
        /// Steps the volume by 5 within 0 to 100. For example, 98 up gives 103, which is clamped to
        /// 100. 3 down gives -2, which is clamped to 0. The slider is updated through the
        /// AudioVolume event rather than here.
        /// </summary>
        public void incDecVolume(bool isUp)
        {
            int vol = vlcPlayer.SourceProvider.MediaPlayer.Audio.Volume;
            if (isUp == true)
            {
                vol += 5;
                if (vol > 100)
                {
                    vol = 100;
                }
            } else
            {
                vol -= 5;
                if (vol < 0)
                {
                    vol = 0;
                }
            }

            faVol.Icon = (vol == 0 ? FontAwesomeIcon.VolumeOff : FontAwesomeIcon.VolumeDown);
            vlcPlayer.SourceProvider.MediaPlayer.Audio.Volume = vol;
        }

        /// <summary>
        /// A volume of zero counts as muted, so a volume lowered to 0 by other means is also
        /// "unmuted" to prevVol.
        /// </summary>
        public void toggleMute()
        {
            if (vlcPlayer.SourceProvider.MediaPlayer.Audio.Volume == 0)
            {
                vlcPlayer.SourceProvider.MediaPlayer.Audio.Volume = prevVol;
            } else
            {
                prevVol = vlcPlayer.SourceProvider.MediaPlayer.Audio.Volume;
                vlcPlayer.SourceProvider.MediaPlayer.Audio.Volume = 0;
            }
        }

        /// <summary>
        /// Copies the player's volume onto the slider unless the user is dragging it. Errors while
        /// reading the volume are ignored.
        /// </summary>
        private void MediaPlayer_AudioVolume(object sender, VlcMediaPlayerAudioVolumeEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (!sldAudioDragging)
                {
                    try
                    {
                        sldAudio.Value = vlcPlayer.SourceProvider.MediaPlayer.Audio.Volume;
                    }
                    catch (Exception) { }
                    
                }
            }));
        }

        #region super good




        private void vlcPlayer_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.toggleFullScreen();
        }

        /// <summary>
        /// A positive wheel delta (scrolling away from the user) raises the volume. Anything else
        /// lowers it.
        /// </summary>
        private void vlcPlayer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            this.incDecVolume(e.Delta > 0);
        }

        private void vlcPlayer_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Handles the player's keyboard shortcuts.
        /// </summary>
        private void vlcPlayer_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Space:
                    this.togglePlayPause();
                    break;

                case Key.M:
                    this.toggleMute();
                    break;

                case Key.F:
                    this.toggleFullScreen();
                    break;

                case Key.Up:
                case Key.VolumeUp:
                case Key.OemPlus:
                    this.incDecVolume(true);
                    break;

                case Key.Down:
                case Key.VolumeDown:
                case Key.OemMinus:
                    this.incDecVolume(false);
                    break;

                case Key.Left:
                    // Left and Right seek by 10,000 ms, that is 10 seconds back or forward.
                    vlcPlayer.SourceProvider.MediaPlayer.Time -= 10000;
                    break;

                case Key.Right:
                    vlcPlayer.SourceProvider.MediaPlayer.Time += 10000;
                    break;

                case Key.Escape:
                    if (this.WindowStyle == WindowStyle.None) this.toggleFullScreen();
                    break;

                default:
                    break;
            }
            // Marked handled for every key, including ones not listed, so none of them reach other
            // handlers.
            e.Handled = true;
        }

        /// <summary>
        /// A single click gives the player keyboard focus for the shortcuts. The second click of a
        /// double-click has ClickCount 2 and is left to the MouseDoubleClick handler.
        /// </summary>
        private void vlcPlayer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                vlcPlayer.Focus();
            }
        }



        private void sldTrack_DragStarted(object sender, DragStartedEventArgs e)
        {
            sldTrackDragging = true;
        }

        /// <summary>
        /// The seek happens only when the drag ends. The slider value is in milliseconds because
        /// its Maximum is the media Length.
        /// </summary>
        private void sldTrack_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            sldTrackDragging = false;
            this.vlcPlayer.SourceProvider.MediaPlayer.Time = (long)sldTrack.Value;
        }

        private void sldAudio_DragStarted(object sender, DragStartedEventArgs e)
        {
            sldAudioDragging = true;
        }

        private void sldAudio_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        /// <summary>
        /// The volume is applied only when the drag ends, using the slider value cut to a whole
        /// number.
        /// </summary>
        private void sldAudio_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            sldAudioDragging = false;
            this.vlcPlayer.SourceProvider.MediaPlayer.Audio.Volume = (int)sldAudio.Value;
        }

        private void btnVol_Click(object sender, RoutedEventArgs e)
        {
            toggleMute();
        }

        private void btnPlayPause_Click(object sender, RoutedEventArgs e)
        {
            this.togglePlayPause();
        }
        #endregion

        /// <summary>
        /// OriginalSource equals the grid only when its bare background is clicked, so clicks on
        /// the buttons inside do not close the panel.
        /// </summary>
        private void grdLanguage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource == grdLanguage)
            {
                this.toggleLanguageThingy();
            }
        }

        private void btnCloseLangThingy_Click(object sender, RoutedEventArgs e)
        {
            toggleLanguageThingy();
        }

        private void btnFull_Click(object sender, RoutedEventArgs e)
        {
            this.toggleFullScreen();
        }

        /// <summary>
        /// The list level is inferred from the first item: if that item is a category, the top
        /// level is already shown. If it is a stream, Back returns to the categories.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // An empty list also returns to the top level, which covers the empty list left when a
            // double-click falls through to the default case.
            if (lvItems.Items.Count == 0)
            {
                allCats();
                return;
            }
            lvItem item = lvItems.Items[0] as lvItem;
            Console.WriteLine(item.Typ);
            // Every listed type returns to the categories. A type not listed leaves the list as it
            // is.
            switch (item.Typ)
            {
                case lvType.LiveCategory:
                case lvType.VodCategory:
                case lvType.SeriesCategory:
                case lvType.Live:
                case lvType.Vod:
                case lvType.Series:
                    allCats();
                    break;
            }
        }

        private void btnSubDub_Click(object sender, RoutedEventArgs e)
        {
            this.toggleLanguageThingy();
        }

        /// <summary>
        /// Finds the track whose ID matches the button's Tag and selects it. The panel is then
        /// rebuilt so that the highlight moves to the new track.
        /// </summary>
        private void AudioBtn_Click(object sender, RoutedEventArgs e)
        {
            var btn = (Button)sender;
            vlcPlayer.SourceProvider.MediaPlayer.Audio.Tracks.Current = vlcPlayer.SourceProvider.MediaPlayer.Audio.Tracks.All.First(x => x.ID == Convert.ToInt32(btn.Tag));
            this.fillLangShit();
        }
        
        /// <summary>
        /// Same as AudioBtn_Click, but a failure to find or select the subtitle is only logged, and
        /// the panel is rebuilt either way.
        /// </summary>
        private void SubtitleBtn_Click(object sender, RoutedEventArgs e)
        {
            var btn = (Button)sender;
            Console.WriteLine("SELLLL");
            Console.WriteLine(btn.Tag);
            Console.WriteLine(Convert.ToInt32(btn.Tag));
            try
            {
                vlcPlayer.SourceProvider.MediaPlayer.SubTitles.Current = vlcPlayer.SourceProvider.MediaPlayer.SubTitles.All.First(x => x.ID == Convert.ToInt32(btn.Tag));
            } catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            this.fillLangShit();
        }
    }
}
