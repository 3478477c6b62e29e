using System;
using System.Reflection;

// The jobs sit behind the expiry check (PubFunction.compareDate), so the tests call the members it guards.
static class Reflect
{
	public static object Call(object target, string method, params object[] args)
	{
		MethodInfo m = (target as Type ?? target.GetType()).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
		return m.Invoke(target, args);
	}
}
