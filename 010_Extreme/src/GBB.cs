using System.Collections.Generic;
namespace Extreme {
    internal class GBB {
        XBB firstElement;
        bool firstPending = true;
        Stack<XBB> available = new Stack<XBB>();
        List<XBB> created = new List<XBB>();
        public GBB(XBB alFirstElement) {
            // Store the first element that is returned directly
            // when requesting an element.
            firstElement = alFirstElement;
            created.Add(alFirstElement);
        }
        /// <summary>
        /// Hands out the first element once, then pooled ones; when only one remains, it is cloned
        /// so the pool is never emptied.
        /// </summary>
        public XBB O() {
            lock (this.available) {
                if (firstPending) {
                    firstPending = false;
                    return firstElement;
                }
                // Keep at least one element on the stack as the template for cloning.
                if (available.Count > 1) {
                    return available.Pop();
                }
                if (available.Count == 0) {
                    XBB clone = firstElement.GG();
                    created.Add(clone);
                    return clone;
                }

                var el = available.Pop();

                XBB next = el.GG();
                created.Add(next);

                this.available.Push(el);
                return next;
            }
        }
        /// <summary>
        /// Returns an element to the pool; callers must not keep using it afterwards.
        /// </summary>
        public void O(XBB alElement) {
            lock (this.available) {
                this.available.Push(alElement);
            }
        }
    }
}
