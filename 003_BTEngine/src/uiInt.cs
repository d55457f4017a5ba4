/*
 * Wraps a single serialized integer, _value, behind a plain get/set value property.
 */
using UnityEngine;

public class UIInt : MonoBehaviour
{
	public int _value = 0;
	public int value
	{
		get{return _value;}
		set{_value = value;}
	}
}
