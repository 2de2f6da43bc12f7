/*
 * Keeps a process-wide publish/subscribe registry in which each event keyword maps to listeners
 * keyed by a weak reference to their target object. AddEventListener wraps the handler so it runs
 * only while the target is alive. RemoveEventListener drops the entries for a given target, and
 * NotifyAsync calls the live listeners one after another. Entries whose target has been collected
 * are pruned both by the wrapper and during notification. All three public methods log exceptions
 * instead of throwing them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

using RallaNex.BrateBex.Resources;

namespace RallaNex.BrateBex
{


	public class UsKEventTools
	{
		/// <summary>
		/// ★ 【static readonly】イベントディクショナリ<string, ConcurrentDictionary<WeakReference<object>, Func<WeakReference<object>, object / *message* /, Task>>>
		/// </summary>
		private static readonly ConcurrentDictionary<string, ConcurrentDictionary<WeakReference<object>, Func<WeakReference<object> /* target */, object /* message */, Task>>> events = new ConcurrentDictionary<string, ConcurrentDictionary<WeakReference<object> /* target */, Func<WeakReference<object> /* target */, object /* message */, Task>>>();
		/// <summary>
		/// ★ 【static】エラーメッセージ
		/// </summary>
		private static string errorMeg = KRS_Standard_Model.subscriptionAndPush;

		#region 登録・消す(AddListener,RemoveListener)

		/// <summary>
		/// 登録
		/// </summary>
		/// <param name="keyword">イベント名</param>
		/// <param name="target">対象オブジェクト</param>
		/// <param name="handler"></param>
		public static void AddEventListener<T>(string keyword, T target, Func<object, Task> handler) where T : class
		{

			try
			{
				var weakReference = new WeakReference<object>(target);
				Func<WeakReference<object>, object, Task> wrappedHandler = Handler;
				// WeakReference does not override equality, so every call adds a new entry, even
				// for a target already registered under this keyword.
				events.GetOrAdd(keyword, _ => new ConcurrentDictionary<WeakReference<object>, Func<WeakReference<object>, object, Task>>())[weakReference] = wrappedHandler;
				return;


				async Task Handler(WeakReference<object> wr, object msg)
				{
					// The discard only tests liveness; the handler receives just the message,
					// never the target.
					if (wr.TryGetTarget(out var _))
					{
						await handler(msg).ConfigureAwait(false);

					}
					else
					{
						// Removed by its weak reference, so this handler holds no strong reference to target.
						events[keyword].TryRemove(wr, out _);

					}

				}
			}
			catch (Exception ex)
			{
				// The returned logging task is discarded rather than awaited; errorMeg prefixes
				// the method name in the message.
				_ = UsKFileLogTools.AddLog(errorMeg + MethodBase.GetCurrentMethod().Name, ex, LogType.S_Err);

			}
			return;
		}

		/// <summary>
		/// 削除
		/// </summary>
		/// <param name="keyword">イベント名</param>
		/// <param name="target">対象オブジェクト</param>
		/// <param name="handler">ハンドラ</param>
		public static void RemoveEventListener<T>(string keyword, T target, Func<string, Task> handler) where T : class
		{

			try
			{
				if (events.TryGetValue(keyword, out var listeners))
				{
					var localTarget = target;
					var keysToRemove = new List<WeakReference<object>>();

					// WeakReference を使ってターゲットを比較し、削除対象を取得
					foreach (var listener in listeners)
					{
						// Entries are matched by reference to the live target, so every listener
						// of that target under the keyword is removed; collected targets cannot
						// match.
						if (listener.Key.TryGetTarget(out var existingTarget) && existingTarget == localTarget)
						{
							keysToRemove.Add(listener.Key);
						}
					}

					// 削除対象を削除
					foreach (var key in keysToRemove)
					{
						listeners.TryRemove(key, out _);
					}


				}
			}
			catch (Exception ex)
			{
				_ = UsKFileLogTools.AddLog(errorMeg + MethodBase.GetCurrentMethod().Name, ex, LogType.S_Err);

			}
		}

		#endregion

		#region 送信メゾット(Notify async)
		/// <summary>
		/// 送信メソッド
		/// </summary>
		/// <param name="keyword">監視ワード</param>
		/// <param name="message">メッセージ</param>
		/// <returns></returns>
		public async static Task NotifyAsync(string keyword, object message)
		{

			try
			{
				var message0 = message;
				if (events.TryGetValue(keyword, out var listeners))
				{

					// A snapshot lets entries be removed during the loop; it is walked from the
					// end, and each listener is awaited before the next one starts.
					var dicOld = listeners.ToArray();
					for (var index = dicOld.Length - 1; index >= 0; index--)
					{
						var wr = dicOld[index].Key;
						if (wr.TryGetTarget(out var _))
						{
							var act = dicOld[index].Value;
							// A failing listener is logged, and the others are still notified.
							try
							{
								// Task.Run starts the listener on the thread pool, and awaiting it
								// here means an exception thrown synchronously inside the handler
								// also reaches the catch below.
								await Task.Run(async () =>
								{
									await act(wr, message0);

								}).ConfigureAwait(false);
							}
							catch (Exception ex)
							{
								_ = UsKFileLogTools.AddLog(errorMeg + MethodBase.GetCurrentMethod().Name, ex, LogType.S_Err);
							}

						}
						else
						{
							// Listeners whose target was collected are removed without being
							// called.
							listeners.TryRemove(wr, out _);

						}

					}

				}
			}
			catch (Exception ex)
			{

				_ = UsKFileLogTools.AddLog(errorMeg + MethodBase.GetCurrentMethod().Name, ex, LogType.S_Err);

			}
		}
		#endregion
	}
}
