// Stand-in for UnityEngine's coroutine types (the engine cannot be had here): Coroutine,
// YieldInstruction, WaitForSeconds (scaled time), WaitForEndOfFrame, and the scheduler that resumes
// them in EngineHost.Frame(): after Update (yield null, WaitForSeconds, a finished Coroutine) and at the
// end of the frame (WaitForEndOfFrame). A yielded IEnumerator runs nested at once.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { Frame, Seconds, EndOfFrame, Coroutine }

        internal static readonly List<Coroutine> s_All = new List<Coroutine>();
        static long s_Phase;

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        Wait m_Wait;
        double m_Until;
        Coroutine m_WaitFor;
        long m_Since;

        Coroutine() { }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner, m_Root = routine };
            c.m_Stack.Push(routine);
            s_All.Add(c);
            c.Step();
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in s_All)
                if (c.m_Owner == (object)owner && !c.m_Done && match(c)) c.m_Done = true;
        }

        internal static void Reset() { s_All.Clear(); s_Phase = 0; }

        void Step()
        {
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineHost.LogException(e); m_Done = true; return; }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { m_Done = true; ResumeWaiters(); return; }
                    continue;
                }
                m_Since = s_Phase;
                switch (top.Current)
                {
                    case WaitForSeconds w: m_Wait = Wait.Seconds; m_Until = Time.s_Time + w.m_Seconds; return;
                    case WaitForEndOfFrame _: m_Wait = Wait.EndOfFrame; return;
                    case Coroutine co:
                        if (co.m_Done) continue;
                        m_Wait = Wait.Coroutine; m_WaitFor = co; return;
                    case IEnumerator nested: m_Stack.Push(nested); continue;
                    default: m_Wait = Wait.Frame; return;
                }
            }
        }

        // A coroutine that yielded this one goes on at once when it ends.
        void ResumeWaiters()
        {
            foreach (var c in s_All.ToArray())
                if (!c.m_Done && c.m_Wait == Wait.Coroutine && c.m_WaitFor == this) c.Step();
        }

        /// <summary>Resumes the coroutines whose wait is over; those that yield during the pass wait for a later one.</summary>
        internal static void RunPhase(bool endOfFrame)
        {
            long phase = ++s_Phase;
            foreach (var c in s_All.ToArray())
            {
                if (c.m_Done || c.m_Since >= phase) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
                bool ready = endOfFrame
                    ? c.m_Wait == Wait.EndOfFrame
                    : c.m_Wait == Wait.Frame
                      || (c.m_Wait == Wait.Seconds && Time.s_Time + 1e-6 >= c.m_Until)
                      || (c.m_Wait == Wait.Coroutine && c.m_WaitFor.m_Done);
                if (ready) c.Step();
            }
            s_All.RemoveAll(c => c.m_Done);
        }
    }
}
