/*
 * Holds event receivers as weak references in a list, with a separate lock object for updates.
 */
using System.Collections.Generic;
using System;

namespace IapExtension
{
	/// <summary>
	/// 事件封装
	/// </summary>
	// 强弱引用数据结构
	public sealed class Event<T>
	{
		readonly object _updateReceiversLock = new object ();
		
		readonly List <WeakReference> _receivers = new List <WeakReference> ();
	}
}
