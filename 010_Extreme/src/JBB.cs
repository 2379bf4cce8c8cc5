namespace Extreme {
    internal abstract class JBB {
        internal FBB alv;
        public abstract JBB O();
        public abstract void  V();
        protected JBB (FBB alNode) {
            this.alv = alNode;
        }
        public FBB Z {
            get { return alv; }
        }
        /// <summary>
        /// Replaces the node, then runs V so the derived state matches it.
        /// </summary>
        internal void V (FBB node) {
            this.alv = node;
            this.V ();
        }
    }
}
