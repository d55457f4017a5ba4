/*
 * Pairs a running GameObject with its ObjectParam in one value.
 */
using UnityEngine;

public struct RuningCommunicateInfo{
	public GameObject obj;
	public ObjectParam op;
	public RuningCommunicateInfo(GameObject gobj,ObjectParam itOp){
		obj = gobj;
		op = itOp;
	}
}
