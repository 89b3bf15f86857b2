/*
 * Defers callbacks per thread. While a SingleCallContext is open on a thread, Continue records a
 * callback handle and its data instead of letting the caller run now. When the outermost context
 * on that thread is disposed, each recorded handle is invoked once. Nested contexts on one thread
 * share a ContextData whose count tracks nesting. A context must be disposed on the thread that
 * created it, since all state is keyed by managed thread ID.
 */
using System;
using System.Collections.Generic;

namespace CTEdit.Core
{
    public class SingleCallContext :IDisposable
    {
        public delegate void CallOnce(object userData);
        public sealed class CallOnceHandle
        {
            public CallOnceHandle(CallOnce callOnce)
            {
                Call = callOnce;
            }

            public override int GetHashCode()
            {
                // Identity is the Guid made per handle, so two handles wrapping the same delegate
                // are distinct, and a handle registered repeatedly counts once.
                return m_thisHandle.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;

                if (!(obj is CallOnceHandle))
                    return false;

                return ((CallOnceHandle)obj).m_thisHandle == m_thisHandle;
            }

            public CallOnce Call
            {
                get;
                private set;
            }

            private Guid m_thisHandle = Guid.NewGuid();
        }

        private class ContextData : IDisposable
        {
            public ContextData()
            {
                CallCount = 1;
            }

            public bool Continue(CallOnceHandle callOnce, object data)
            {
                lock (m_callStack)
                {
                    // Only the first registration of a handle is kept with its data; later data
                    // for the same handle is dropped.
                    if (!m_callStack.ContainsKey(callOnce))
                    {
                        if (m_callStack.Count == 1)
                        {
                            m_callStack.Add(callOnce, data);
                        }
                        else
                        {
                            m_callStack.Add(callOnce, data);
                        }
                    }
                    // Open contexts keep the count at 1 or more, so this returns false. It is true
                    // only while the final Dispose runs the callbacks, which lets a callback that
                    // calls Continue proceed directly.
                    return CallCount == 0;
                }
            }

            /// <summary>
            /// increment context count
            /// </summary>
            public void Inc()
            {
                CallCount++;
            }
            /// <summary>
            /// decrement context count
            /// </summary>
            /// <returns>true: <paramref name="CallCount"/> == 0 else false</returns>
            public bool Dec()
            {
                return --CallCount == 0;
            }
            
            /// <summary>
            /// gets the number of calls
            /// </summary>
            public int CallCount
            {
                get;
                private set;
            }

            private Dictionary<CallOnceHandle, object> m_callStack = new Dictionary<CallOnceHandle, object>();

            public void Dispose()
            {
                lock (m_callStack) m_callStack.Clear();
            }

            internal void Call()
            {
                // Iterates over a copy of the keys because a callback may register new handles
                // during the loop; those are not run in this pass. Exceptions from callbacks are
                // swallowed so the remaining callbacks still run.
                foreach (CallOnceHandle c in new List<CallOnceHandle>(m_callStack.Keys))
                {
                    try
                    {
                        c.Call.Invoke(m_callStack[c]);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        private static Dictionary<int, ContextData> s_callThreads = new Dictionary<int, ContextData>();

        public SingleCallContext()
        {
            int threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            lock (s_callThreads)
            {
                if (!s_callThreads.ContainsKey(threadId))
                {
                    s_callThreads.Add(threadId, new ContextData());
                }
                else
                {
                    s_callThreads[threadId].Inc();
                }
            }
        }

        public void Dispose()
        {
            int threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;

            lock (s_callThreads)
            {
                // Only the disposal that brings the count to zero runs the callbacks, still inside
                // the lock, and then removes this thread's entry.
                if (!s_callThreads[threadId].Dec()) return;

                s_callThreads[threadId].Call();
            }

            lock (s_callThreads)
            {
                s_callThreads[threadId].Dispose();
                s_callThreads.Remove(threadId);
            }
        }

        public static bool Continue(CallOnceHandle callOnce, object data)
        {
            int threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;

            lock (s_callThreads)
            {
                // Returns true when no context is open on this thread.
                if (!s_callThreads.ContainsKey(threadId)) return true;
                return s_callThreads[threadId].Continue(callOnce, data);
            }
        }
    }
}
