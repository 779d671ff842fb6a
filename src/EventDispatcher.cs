/*
 * Keeps listeners per integer id as plain Delegate lists. A dispatch calls only the listeners
 * whose delegate type exactly matches the argument types, so registering Action<int> and
 * dispatching a long skips that listener without any error. Registering the same handler twice
 * makes it run twice. UnRegist removes one equal delegate, meaning one with the same method and
 * target.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 事件派发: 按编号注册 0~2 个参数的监听
/// </summary>
public class EventDispatcher
{
    public static class EventId
    {
        /// <summary>
        /// GameOver and Revive use the same numbers as EventType.GameOver and EventType.Revive, 6
        /// and 7.
        /// </summary>
        public const int GameOver = 6;
        public const int Revive = 7;
        public const int OpenChestSuccess = 12;
        public const int SigninCount = 14;
    }

    public static EventDispatcher GameEvent = new EventDispatcher();

    private Dictionary<int, List<Delegate>> handlers = new Dictionary<int, List<Delegate>>();

    private void Add(int id, Delegate d)
    {
        if (!handlers.ContainsKey(id))
        {
            handlers[id] = new List<Delegate>();
        }
        handlers[id].Add(d);
    }

    private void Remove(int id, Delegate d)
    {
        if (handlers.ContainsKey(id))
        {
            handlers[id].Remove(d);
        }
    }

    // 派发时拷贝一份, 监听者在回调里注销自己不影响本次派发
    private List<Delegate> Get(int id)
    {
        // Using a missing id returns an empty list rather than throwing.
        return handlers.ContainsKey(id) ? new List<Delegate>(handlers[id]) : new List<Delegate>();
    }

    public void Regist(int id, Act handler) { Add(id, handler); }
    public void Regist<T>(int id, Action<T> handler) { Add(id, handler); }
    public void Regist<T1, T2>(int id, Action<T1, T2> handler) { Add(id, handler); }

    public void UnRegist(int id, Act handler) { Remove(id, handler); }
    public void UnRegist<T>(int id, Action<T> handler) { Remove(id, handler); }
    public void UnRegist<T1, T2>(int id, Action<T1, T2> handler) { Remove(id, handler); }

    public void DispatchEvent(int id)
    {
        foreach (var d in Get(id))
        {
            if (d is Act a) a();
        }
    }

    public void DispatchEvent<T>(int id, T arg)
    {
        foreach (var d in Get(id))
        {
            if (d is Action<T> a) a(arg);
        }
    }

    public void DispatchEvent<T1, T2>(int id, T1 arg1, T2 arg2)
    {
        foreach (var d in Get(id))
        {
            if (d is Action<T1, T2> a) a(arg1, arg2);
        }
    }
}
