/*
 * Holds a shader property name together with a markAsNormal flag, both set in the constructor, and
 * is Serializable so Unity can store it inside its owner.
 */
using System;

[Serializable]
public class ShaderProperties  {
	public bool markAsNormal = false;
	public string propertyName;
	public ShaderProperties (bool normal, string name) {
		markAsNormal = normal;
		propertyName = name;
	}
}
