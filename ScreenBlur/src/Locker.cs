/*
 * Shows the lock screen as a modal FormBlur dialog and does all setup before ShowDialog and all
 * teardown after it returns. The Locked flag brackets that call: it blocks a second Show and gates
 * MuteSound and Unlock. Lock-sound playback runs on its own thread and mutes the sound only if
 * that thread is still current when playback ends. The unlock path clears the thread under the
 * same lock, restores the sound, and plays the unlock sound. SoundVolumeMuted and SoundVolume
 * remember exactly what muting changed, so UnmuteSound can undo only that.
 */
using PELRIMEX;
using PELRIMEX.API;
using PELRIMEX.Audio;
using PELRIMEX.Interface;
using PELRIMEX.IO;
using PELRIMEX.Translate;
using System;
using System.Collections.Generic;
using System.IO;
using System.Media;
using System.Threading;
using System.Windows.Forms;

namespace ScreenBlur{
	internal sealed class Locker{
		/// <summary>
		/// Set before the dialog opens and cleared after it closes; Show returns early while it is
		/// true, and MuteSound does nothing while it is false.
		/// </summary>
		internal bool Locked;

		/// <summary>
		/// True only when MuteSound actually changed the volume or mute state, so an already silent
		/// or muted device is left as the user had it.
		/// </summary>
		private bool SoundVolumeMuted;
		/// <summary>
		/// Holds the XP volume read just before it was set to zero, so UnmuteSound can restore that
		/// level.
		/// </summary>
		private uint SoundVolume = 0;
		/// <summary>
		/// Also acts as a token: PlayLockSound mutes only if this field still points at its own
		/// thread.
		/// </summary>
		private Thread ThreadLockSound;
		private Thread ThreadUnlockSound;

		internal void Show(LockReason r,bool quit=false){
			Show(r,TimeSpan.Zero,quit);
		}

		/// <summary>
		/// Does nothing when already locked, when File Explorer is flagged as closed, or for a
		/// negative span; a zero span means no timed unlock.
		/// </summary>
		internal void Show(LockReason r,TimeSpan unlockSpan,bool quit=false){
			if(Locked||Program.FileExplorerClosed||unlockSpan<TimeSpan.Zero){
				return;
			}
			// Without an admin password nothing is locked; the user is told and settings open
			// instead, before any state changes.
			if(!Program.Set.Users.GotAdminPass){
				UI.Say(Trans.Get("The password was not set"),false,Err.Show,false);
				Timers.JustRunOnce(Program.ShowSettings);
				return;
			}
			Sett.StopUpdate=true;
			Locked=true;
			// When a lock sound exists, muting waits until it has played so it can be heard;
			// otherwise muting happens at once, except in preview.
			if(File.Exists(Program.LockSoundFile)){
				if(ThreadLockSound==null||!ThreadLockSound.IsAlive){
					ThreadLockSound=new Thread(PlayLockSound);
					ThreadLockSound.Start();
				}
			}else if(r!=LockReason.preview){
				MuteSound();
			}
			// A zero span writes DateTime.MinValue; a positive span writes the due time only for
			// reason use, e.g. 30 minutes at 14:00 writes 14:30, and writes nothing for other
			// reasons.
			if(r!=LockReason.preview){
				if(unlockSpan==TimeSpan.Zero){
					Program.WriteLockFile(DateTime.MinValue);
				}else if(r==LockReason.use){
					Program.WriteLockFile(DateTime.Now+unlockSpan);
				}
			}
			List<Hotkey> list=new List<Hotkey>{
				new Hotkey{KeyCode=Keys.LaunchApplication1},
				new Hotkey{KeyCode=Keys.LaunchApplication2},
				new Hotkey{KeyCode=Keys.LaunchMail},
				new Hotkey{KeyCode=Keys.SelectMedia},
				new Hotkey{KeyCode=Keys.Select},
				new Hotkey{KeyCode=Keys.Tab},
				new Hotkey{KeyCode=Keys.Home},
				new Hotkey{KeyCode=Keys.End},
				new Hotkey{KeyCode=Keys.Insert},
				new Hotkey{KeyCode=Keys.Execute},
				new Hotkey{KeyCode=Keys.Delete},
				new Hotkey{KeyCode=Keys.Up},
				new Hotkey{KeyCode=Keys.Down},
				new Hotkey{KeyCode=Keys.Left},
				new Hotkey{KeyCode=Keys.Right}
			};
			// Page Up and Page Down are taken only when the page keys are not swapped.
			if(!Program.SwapPageKeys){
				list.AddRange(new List<Hotkey>{
					new Hotkey{KeyCode=Keys.Prior},
					new Hotkey{KeyCode=Keys.Next}
				});
			}
			// Volume and media keys are taken when muting is on or AllowMediaKeys.txt is missing,
			// so that file frees them only when muting is off.
			if(Program.Set.MuteSound||Files.Missing(Sett.File("AllowMediaKeys.txt"))){
				list.AddRange(new List<Hotkey>{
					new Hotkey{KeyCode=Keys.VolumeMute},
					new Hotkey{KeyCode=Keys.VolumeUp},
					new Hotkey{KeyCode=Keys.VolumeDown},
					new Hotkey{KeyCode=Keys.MediaPlayPause},
					new Hotkey{KeyCode=Keys.MediaNextTrack},
					new Hotkey{KeyCode=Keys.MediaPreviousTrack},
					new Hotkey{KeyCode=Keys.MediaStop}
				});
			}
			foreach(Hotkey item in list){
				item.Register();
			}
			using(FormBlur formBlur=new FormBlur(r)){
				if(r!=LockReason.preview){
					Program.MenuQuick.Enabled=false;
					if(unlockSpan>TimeSpan.Zero){
						formBlur.SetUnlockSpan(unlockSpan);
					}
					switch(Program.Set.WhileLocked){
					case LockAction.minimizeWindows:
						try{
							FormWork.MinimizeWindows();
							FormWork.HideDesktopIcons();
						}catch{}
						break;
					case LockAction.hideWindows:
						FormWork.HideVisibleWindows(formBlur.Handle);
						break;
					case LockAction.closeFileExplorer:
						if(r!=LockReason.preview){
							Program.CloseFileExplorer();
						}
						break;
					}
				}
				// Blocks until the form closes; everything after this line is the unlock path.
				formBlur.ShowDialog();
				if(r!=LockReason.preview){
					// Undoes the window handling chosen above; File Explorer is started for every
					// non-preview lock, whichever action was set.
					switch(Program.Set.WhileLocked){
					case LockAction.minimizeWindows:
						try{
							FormWork.RestoreMinimizedWindows();
							FormWork.ShowDesktopIcons();
						}catch(Exception ex){
							UI.Say(ex,Err.Show);
						}
						break;
					case LockAction.hideWindows:
						FormWork.RestoreHiddenWindows();
						break;
					}
					Program.StartFileExplorer();
					Program.MenuQuick.Enabled=true;
				}
				// Clearing the field under the lock PlayLockSound checks stops a lock sound that
				// is still playing from muting after the unlock.
				lock(this){
					ThreadLockSound=null;
				}
				UnmuteSound();
				if(File.Exists(Program.UnlockSoundFile)){
					if(ThreadUnlockSound==null||!ThreadUnlockSound.IsAlive){
						ThreadUnlockSound=new Thread(PlayUnlockSound);
						ThreadUnlockSound.Start();
					}
				}
			}
			Sett.StopUpdate=false;
			Locked=false;
			// The same list that was registered is unregistered, so the keys are held only while
			// the dialog was up.
			foreach(Hotkey item in list){
				item.Unregister();
			}
			Program.ResetWait(r==LockReason.use);
			if(quit){
				Program.Quit(false);
			}else{
				GC.Collect();
			}
		}

		internal void ShowDelayed(LockReason r,bool quit=false){
			ShowDelayed(r,TimeSpan.Zero,quit);
		}

		internal void ShowDelayed(LockReason r,TimeSpan unlockSpan,bool quit=false){
			Timers.JustRunOnce(new MethodInvoker(delegate{
				Show(r,unlockSpan,quit);
			}));
		}

		/// <summary>
		/// Returns true only when locked and the open form's reason is neither use nor preview; any
		/// exception ends in false.
		/// </summary>
		internal bool Unlock(){
			try{
				if(Locked){
					FormBlur formBlur=(FormBlur)Forms.Get(typeof(FormBlur));
					if(formBlur.Reason!=LockReason.use&&formBlur.Reason!=LockReason.preview){
						formBlur.CloseNow();
						return true;
					}
				}
			}catch{}
			return false;
		}

		private void PlayLockSound(){
			try{
				using(SoundPlayer soundPlayer=new SoundPlayer(Program.LockSoundFile)){
					soundPlayer.PlaySync();
				}
			}catch{}
			// Runs after playback ends even if it failed. The unlock path clears ThreadLockSound
			// under the same lock before it unmutes, so an unlock in the meantime skips the mute.
			lock(this){
				if(ThreadLockSound==Thread.CurrentThread){
					MuteSound();
				}
			}
		}

		private void PlayUnlockSound(){
			try{
				using(SoundPlayer soundPlayer=new SoundPlayer(Program.UnlockSoundFile)){
					soundPlayer.PlaySync();
				}
			}catch{}
		}

		/// <summary>
		/// On XP the current volume is saved and zeroed, and the flag is set only if it was
		/// non-zero. On later systems the flag is set only if the default output was not already
		/// muted.
		/// </summary>
		internal void MuteSound(){
			try{
				if(Program.Set.MuteSound&&!SoundVolumeMuted&&Locked){
					if(OS.OSVersion<=OS.Version.Xp){
						if(SoundVolumeMuted=(SoundVolume=Sound.GetVolumeXp())!=0){
							Sound.SetVolumeXp(0);
						}
					}else{
						MMDevice defaultAudioEndpoint=new MMDeviceEnumerator().GetDefaultAudioEndpoint(EDataFlow.eRender,ERole.eMultimedia);
						if(SoundVolumeMuted=!defaultAudioEndpoint.AudioEndpointVolume.Mute){
							defaultAudioEndpoint.AudioEndpointVolume.Mute=true;
						}
					}
				}
			}catch{}
		}

		private void UnmuteSound(){
			try{
				if(SoundVolumeMuted){
					// Restores the XP level on the same versions that muting used it for.
					if(OS.OSVersion<=OS.Version.Xp){
						Sound.SetVolumeXp(SoundVolume);
					}else{
						new MMDeviceEnumerator().GetDefaultAudioEndpoint(EDataFlow.eRender,ERole.eMultimedia).AudioEndpointVolume.Mute=false;
					}
					SoundVolumeMuted=false;
				}
			}catch{}
		}
	}
}
