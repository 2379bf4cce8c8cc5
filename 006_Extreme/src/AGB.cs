using System.Collections.Generic;

namespace Extreme{
/// <summary>
/// Hands out simplex backends, reusing returned ones and
/// creating new ones from a pooled backend when needed.
/// </summary>
internal class AGB {
    private DualSimplexSolver initial;
    private bool initialAvailable=true;
    public AGB(DualSimplexSolver backend){
        initial=backend;
    }

    public DualSimplexSolver O(){
        DualSimplexSolver backend;

        // Protect the stack.
        lock (pool) {
                // The backend passed to the constructor is handed out once before the pool is
                // used.
                if (initialAvailable){
                    initialAvailable=false;
                    backend=initial;
                }else if (pool.Count==0){
                    backend=initial.CloneWithBasis();
                }else if (pool.Count>1){
                    backend=pool.Pop();
                }else{
                    // One backend is left: it stays as the template the new one is cloned from.
                    DualSimplexSolver template=pool.Pop();
                    backend=template.CloneWithBasis();
                    pool.Push(template);
                }
        }
        return backend;
    }

    public void O(DualSimplexSolver backend){
        lock (pool){
            pool.Push(backend);
        }
    }

    private Stack<DualSimplexSolver> pool=new Stack<DualSimplexSolver>();
}
}
