/*
 * Enums for update severity and confirm dialog kinds, each with explicit values starting at zero.
 */
using UnityEngine;

public enum VersionType 
{
	Update = 0,
	Critical = 1,
}

public enum ConfirmType 
{
	Cloce = 0,
	Exit = 1,
	Replay = 2,
	Vk = 3,
	Ok = 4,
	Fb = 5,
}
