/*
 * Holds a Parse pointer: the fixed "Pointer" type tag, a class name from Type.ToString, and the
 * target objectId.
 */
using UnityEngine;
using System;

public class Pointer{

	public string __type = "Pointer";
	public string className = String.Empty;
	public string objectId = String.Empty;

	public Pointer(){}

	public Pointer(Type objectType,string objectId){
		this.className = objectType.ToString();
		this.objectId = objectId;
	}

}
