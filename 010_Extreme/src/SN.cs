/*
 * Pools YO objects under one lock on the available stack: the constructor's object is handed out
 * first, objects returned through O(YO) are reused, and new ones are made by calling EG on an
 * existing object.
 */
using System.Collections.Generic;
using System.Threading;

namespace Extreme
{
    internal class SN
    {
        private YO initial;
        private bool initialAvailable;
        private Stack<YO> available = new Stack<YO>();
        /// <summary>
        /// Records every object the pool has made, the initial one included; nothing here removes
        /// from it.
        /// </summary>
        private List<YO> created = new List<YO>();

        public SN(YO x)
        {
            initial = x;
            initialAvailable = true;
            created.Add(x);
        }

        public YO O()
        {
            YO r;
            lock (available)
            {
                // The initial object is handed out directly only on the first call.
                if (initialAvailable)
                {
                    initialAvailable = false;
                    r = initial;
                }
                else if (available.Count == 0)
                {
                    // An empty stack means every object is out, so a new one is derived from the
                    // initial object.
                    r = initial.EG();
                    created.Add(r);
                }
                else if (available.Count > 1)
                {
                    r = available.Pop();
                }
                else
                {
                    // One solver is left: it stays as the parent the new one is created from.
                    YO parent = available.Pop();
                    YO newX = parent.EG();
                    created.Add(newX);
                    available.Push(parent);
                    r = newX;
                }
            }
            return r;
        }

        public void O(YO x)
        {
            Stack<YO> syncRoot = available;
            bool lockTaken = false;
            try
            {
                // Same lock as O(), and lockTaken lets the finally block release only a lock Enter
                // actually took.
                Monitor.Enter(syncRoot, ref lockTaken);
                available.Push(x);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(syncRoot);
                }
            }
        }
    }
}
