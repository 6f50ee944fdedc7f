/*
 * Wraps Core Audio COM interfaces in managed classes, and each wrapper turns a failing HRESULT
 * into an exception through Marshal.ThrowExceptionForHR. Channel volumes and meter peaks are read
 * from the interface on every property access. The channel wrapper array and the session
 * collection are built once, in their constructors. AudioEndpointVolumeCallback works the other
 * way: it receives native volume-change notifications, copies them into managed data and passes
 * them to its parent AudioEndpointVolume.
 */
using System;using System.Collections.Generic;using System.Runtime.InteropServices;using System.Runtime.CompilerServices;
using PELRIMEX.Audio.Interfaces;
namespace PELRIMEX.Audio {
internal class AudioEndpointVolumeCallback:IAudioEndpointVolumeCallback{
private readonly AudioEndpointVolume _Parent;
internal AudioEndpointVolumeCallback(AudioEndpointVolume parent) {
	_Parent=parent;
}
[MethodImpl(MethodImplOptions.PreserveSig)]
public int OnNotify(IntPtr NotifyData){
	var pNotficiation=(AUDIO_VOLUME_NOTIFICATION_DATA)Marshal.PtrToStructure(NotifyData,typeof(AUDIO_VOLUME_NOTIFICATION_DATA));
	// The channel volumes follow the fixed header in native memory, one float per channel, so they
	// are read from the address of the ChannelVolume field rather than from the marshaled copy.
	// With nChannels 2, the floats come from that address and from that address plus 4.
	IntPtr channelVolumeOffset=Marshal.OffsetOf(typeof(AUDIO_VOLUME_NOTIFICATION_DATA),"ChannelVolume");
	IntPtr channelVolumeAddress=(IntPtr)(NotifyData.ToInt64()+channelVolumeOffset.ToInt64());
	float[] ChannelVolume=new float[pNotficiation.nChannels];
	for(int i=0;i<pNotficiation.nChannels;i++) {
		ChannelVolume[i]=(float)Marshal.PtrToStructure((IntPtr)(channelVolumeAddress.ToInt64()+i*sizeof(float)),typeof(float));
	}
	AudioVolumeNotificationData NotificationData=new AudioVolumeNotificationData(pNotficiation.guidEventContext,pNotficiation.bMuted,pNotficiation.fMasterVolume,ChannelVolume);
	_Parent.FireNotification(NotificationData);
	return 0;
}}

public class AudioEndpointVolumeChannel {
	private IAudioEndpointVolume _AudioEndpointVolume;
	private uint _Channel;
	/// <summary>
	/// The channel index is kept as uint because the interface methods take an unsigned channel
	/// number.
	/// </summary>
	internal AudioEndpointVolumeChannel(IAudioEndpointVolume parent,int channel) {
		_Channel=(uint)channel;
		_AudioEndpointVolume=parent;
	}
	public float VolumeLevel {
		get {
			float result;
			Marshal.ThrowExceptionForHR(_AudioEndpointVolume.GetChannelVolumeLevel(_Channel,out result));
			return result;
		}
		set {
			// Guid.Empty is sent as the event context, so volume notifications caused by this
			// change carry an empty context GUID.
			Marshal.ThrowExceptionForHR(_AudioEndpointVolume.SetChannelVolumeLevel(_Channel,value,Guid.Empty));
		}
	}
	public float VolumeLevelScalar {
		get {
			float result;
			Marshal.ThrowExceptionForHR(_AudioEndpointVolume.GetChannelVolumeLevelScalar(_Channel,out result));
			return result;
		}
		set {
			Marshal.ThrowExceptionForHR(_AudioEndpointVolume.SetChannelVolumeLevelScalar(_Channel,value,Guid.Empty));
		}
	}
}

public class AudioEndpointVolumeChannels{
	private IAudioEndpointVolume _AudioEndPointVolume;
	private AudioEndpointVolumeChannel[] _Channels;
	internal AudioEndpointVolumeChannels(IAudioEndpointVolume parent){
		_AudioEndPointVolume=parent;
		// The channel wrappers are made once here, from the count at construction time. The
		// indexer uses this array, while Count asks the interface again on every call.
		int count=Count;
		_Channels=new AudioEndpointVolumeChannel[count];
		for(int i=0;i<count;i++) _Channels[i]=new AudioEndpointVolumeChannel(_AudioEndPointVolume,i);
	}
	public int Count{
		get{
			int count;
			Marshal.ThrowExceptionForHR(_AudioEndPointVolume.GetChannelCount(out count));
			return count;
		}
	}
	public AudioEndpointVolumeChannel this[int index] => _Channels[index];
}

public class AudioMeterInformationChannels {
	private IAudioMeterInformation _AudioMeterInformation;
	internal AudioMeterInformationChannels(IAudioMeterInformation parent) {
		_AudioMeterInformation=parent;
	}
	public int Count {
		get {
			int count;
			Marshal.ThrowExceptionForHR(_AudioMeterInformation.GetMeteringChannelCount(out count));
			return count;
		}
	}
	public float this[int index] {
		get {
			// Every access fetches the peaks of all channels into a pinned array so the native
			// call can write into it, then returns one of them. An index outside the channel count
			// throws from the array read.
			float[] values=new float[Count];
			GCHandle handle=GCHandle.Alloc(values,GCHandleType.Pinned);
			try {
				Marshal.ThrowExceptionForHR(_AudioMeterInformation.GetChannelsPeakValues(values.Length,handle.AddrOfPinnedObject()));
			} finally {
				handle.Free();
			}
			return values[index];
		}
	}
}

public class AudioSessionManager {
	private IAudioSessionManager2 _AudioSessionManager;
	private SessionCollection _Sessions;
	internal AudioSessionManager(IAudioSessionManager2 realAudioSessionManager) {
		_AudioSessionManager=realAudioSessionManager;
		IAudioSessionEnumerator AudioSessionEnumerator;
		// The session enumerator is taken once, so Sessions returns the collection built here on
		// every access.
		Marshal.ThrowExceptionForHR(_AudioSessionManager.GetSessionEnumerator(out AudioSessionEnumerator));
		_Sessions=new SessionCollection(AudioSessionEnumerator);
	}
	public SessionCollection Sessions=>_Sessions;
}
}
