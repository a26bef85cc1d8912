/*
 * Kinds of tracking, numbered 0 to 3 in declared order, starting from IMG_TRACK.
 */
using UnityEngine;

public enum TrackType{
	IMG_TRACK=0,
	OBJ_TRACK,
	OTHER,
	UNKNOWN
}
