/*
 * Event payload describing an effect to load under a parent transform. The two shorter
 * constructors chain to the full one with zero rotation. Only the callback overload sets
 * _callback, which is null otherwise.
 */
using UnityEngine;

//在节点下加载特效的事件数据
public class EntranceEffectEvent : EventBase
{
	public Transform _parent;
	public Vector3 _pos;
	public Vector3 _scale;
	public Vector3 _rotation;
	public string _name;
	public string _path;
	public EffectLoadCallback _callback;

	public EntranceEffectEvent(Transform parent, Vector3 pos, Vector3 scale, string name, string path)
		: this(parent, pos, scale, Vector3.zero, name, path)
	{
	}

	public EntranceEffectEvent(Transform parent, Vector3 pos, Vector3 scale, string name, string path, EffectLoadCallback callback)
		: this(parent, pos, scale, Vector3.zero, name, path)
	{
		_callback = callback;
	}

	public EntranceEffectEvent(Transform parent, Vector3 pos, Vector3 scale, Vector3 rotation, string name, string path)
	{
		_parent = parent;
		_pos = pos;
		_scale = scale;
		_rotation = rotation;
		_name = name;
		_path = path;
	}
}
