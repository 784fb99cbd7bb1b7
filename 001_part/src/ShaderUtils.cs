/*
 * Thin wrapper that looks up a shader by name through Shader.Find.
 */
using UnityEngine;

public static class ShaderUtils
{
	public static Shader FindShader(string name)
	{
		return Shader.Find(name);
	}
}
