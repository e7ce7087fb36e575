/*
 * Plays a wave file from the sounds folder under the application's startup directory, either on
 * the calling thread or on a new named thread. Start and end events are raised around the native
 * PlaySound call. The name is passed through a field that playAudio reads and clears, so each name
 * set is played once. Dispose aborts only the most recently started thread.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Sweep {
  internal class Sound:IDisposable {
    #region Fields
    private Thread audioThread;
    private EventHandler startPlayAudio;
    private EventHandler endPlayAudio;
    private string audioFile="";
    #endregion
    #region Events
    protected event EventHandler StartPlayAudio {
      [MethodImpl(MethodImplOptions.Synchronized)]
			add {
        startPlayAudio+=value;
      }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
        startPlayAudio-=value;
      }
    }
    internal event EventHandler EndPlayAudio {
      [MethodImpl(MethodImplOptions.Synchronized)]
			add {
        endPlayAudio+=value;
      }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
        endPlayAudio-=value;
      }
    }
    #endregion
    #region Methods
    protected virtual void OnStartPlayAudio(EventArgs e){
      startPlayAudio(this,e);
    }
    protected virtual void OnEndPlayAudio(EventArgs e){
      endPlayAudio(this,e);
    }
    internal Sound() {
    }
    internal Sound(string fileName) {
      AudioFile=fileName;
    }
    #endregion
    protected string AudioFile {
      set {
        audioFile=value;
      }
    }
    private void playAudio() {
      // The name is taken and cleared before playing, so a second call that sets its own name
      // while this sound plays is not cleared by it; a repeat PlayAudioAsync() without a name
      // plays nothing.
      string fileName=audioFile;
			audioFile="";
      // These events are raised on the thread running playAudio, so after PlayAudioAsync the
      // handlers run on the audio thread, not on the caller's.
      if (startPlayAudio!=null) {
        startPlayAudio(this,new EventArgs());
      }
			if (fileName.Length!=0) {
        // The path is built by plain concatenation, e.g. a name "deal.wav" gives
        // StartupPath\sounds\deal.wav.
        UnsafeNativeMethods.PlaySound(System.Windows.Forms.Application.StartupPath+"\\sounds\\"+fileName,IntPtr.Zero,UnsafeNativeMethods.SND_FILENAME);
      }
      if (endPlayAudio!=null) {
        endPlayAudio(this,new EventArgs());
      }
    }
    internal void PlayAudioAsync() {
      // Each call replaces audioThread, so earlier threads are no longer reachable from Dispose.
      audioThread=new Thread(new ThreadStart(playAudio));
      audioThread.Name="Playing audio file";
      audioThread.Start();
    }
    internal void PlayAudioAsync(string fileName) {
      AudioFile=fileName;
      audioThread=new Thread(new ThreadStart(playAudio));
      audioThread.Name="Playing audio file";
      audioThread.Start();
    }
    internal void PlayAudioSync() {
      // Runs on the caller's thread, so both events are raised there.
      playAudio();
    }
		#region IDisposable Members
		public void Dispose() {
			if (audioThread!=null) {
				audioThread.Abort();
			}
		}
		#endregion
	}
}
