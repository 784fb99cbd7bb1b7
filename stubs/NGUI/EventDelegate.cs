// Stand-in for NGUI's EventDelegate: a call bound to a target's method by name (public or not).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class EventDelegate
{
	[Serializable]
	public class Parameter
	{
		public Object obj;
		public string field;
		public Type expectedType = typeof(void);
		object mValue;

		public object value
		{
			get
			{
				if (mValue != null) return mValue;
				if (obj != null && !string.IsNullOrEmpty(field))
				{
					const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
					PropertyInfo p = obj.GetType().GetProperty(field, flags);
					if (p != null) return p.GetValue(obj, null);
					FieldInfo f = obj.GetType().GetField(field, flags);
					if (f != null) return f.GetValue(obj);
				}
				if (obj != null) return obj;
				return expectedType.IsValueType && expectedType != typeof(void) ? Activator.CreateInstance(expectedType) : null;
			}
			set { mValue = value; }
		}
	}

	MonoBehaviour mTarget;
	string mMethodName;
	Parameter[] mParameters;
	MethodInfo mMethod;

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { Set(value, mMethodName); } }
	public string methodName { get { return mMethodName; } set { Set(mTarget, value); } }
	public Parameter[] parameters { get { Bind(); return mParameters; } }
	public bool isValid { get { return mTarget != null && !string.IsNullOrEmpty(mMethodName); } }

	public void Set(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		mMethod = null;
		mParameters = null;
	}

	void Bind()
	{
		if (mMethod != null || ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName)) return;
		for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == mMethodName && (mMethod == null || m.GetParameters().Length < mMethod.GetParameters().Length)) mMethod = m;
		if (mMethod == null) return;
		ParameterInfo[] info = mMethod.GetParameters();
		if (mParameters == null || mParameters.Length != info.Length)
		{
			mParameters = new Parameter[info.Length];
			for (int i = 0; i < info.Length; ++i) mParameters[i] = new Parameter { expectedType = info[i].ParameterType };
		}
	}

	public bool Execute()
	{
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		Bind();
		if (mMethod == null)
		{
			Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			return false;
		}
		object[] args = new object[mParameters.Length];
		for (int i = 0; i < args.Length; ++i) args[i] = mParameters[i].value;
		try { mMethod.Invoke(mTarget, args); }
		catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	public override string ToString() { return mTarget == null ? mMethodName : mTarget.GetType().Name + "/" + mMethodName; }

	/// <summary>
	/// An exception from one delegate stops the run and reaches the caller, with the rest of the
	/// list unrun; NGUI's list run, outside the editor, logs it and goes on, and it also removes
	/// one-shot delegates, which this stub does not have.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null) list[i].Execute();
	}

	// Runs the list with the caller's current set to owner, unless a run of the caller's is already going on.
	internal static void Execute<T>(ref T current, T owner, List<EventDelegate> list) where T : class
	{
		if (current != null) return;
		current = owner;
		try { Execute(list); }
		finally { current = null; }
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null) foreach (EventDelegate del in list) if (del != null && del.isValid) return true;
		return false;
	}
}
