// Stand-in for Unity's AndroidJavaClass: a static call goes to the static method of that name on the class of that
// full name under stubs/Android. An unknown class or method throws.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaClass
	{
		readonly Type javaClass;

		public AndroidJavaClass(string className)
		{
			javaClass = typeof(AndroidJavaClass).Assembly.GetType(className);
			if (javaClass == null)
			{
				throw new Exception("java.lang.ClassNotFoundException: " + className);
			}
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Call(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return (T)Call(methodName, args);
		}

		object Call(string methodName, object[] args)
		{
			MethodInfo method = javaClass.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
			if (method == null)
			{
				throw new Exception("java.lang.NoSuchMethodError: " + methodName);
			}
			try
			{
				return method.Invoke(null, args);
			}
			catch (TargetInvocationException exception)
			{
				throw exception.InnerException;
			}
		}
	}
}
