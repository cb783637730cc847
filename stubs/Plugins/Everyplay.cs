// Stands in for the Everyplay SDK (gameplay video recording): Initialize reports ready on the next
// frame; recording, face cam and metadata calls change and keep the state below.
using System;
using System.Collections.Generic;

public static class Everyplay
{
	public static Action<bool> ReadyForRecording;
	public static bool Inited, IsRecording, FaceCamSession, FaceCamPermission, LowMemoryDevice;
	public static int Recordings;   // recordings stopped
	public static readonly Dictionary<string, string> Metadata = new Dictionary<string, string>();

	public static void Initialize() => PluginHost.Later(() => { Inited = true; ReadyForRecording?.Invoke(true); });

	public static void StartRecording() => IsRecording = true;

	public static void StopRecording()
	{
		if (IsRecording)
			Recordings++;
		IsRecording = false;
	}

	public static bool FaceCamIsVideoRecordingSupported() => true;

	public static void FaceCamStartSession() => FaceCamSession = true;

	public static void FaceCamStopSession() => FaceCamSession = false;

	public static bool FaceCamIsRecordingPermissionGranted() => FaceCamPermission;

	public static void FaceCamRequestRecordingPermission() => FaceCamPermission = true;

	public static void SetMetadata(string key, string value) => Metadata[key] = value;

	public static void SetLowMemoryDevice(bool lowMemory) => LowMemoryDevice = lowMemory;
}
