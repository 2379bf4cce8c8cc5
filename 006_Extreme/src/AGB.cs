using System.Collections.Generic;

namespace Extreme{
/// <summary>
/// Hands out simplex backends, reusing returned ones and
/// creating new ones from a pooled backend when needed.
/// </summary>
internal class AGB {
    private QGB initial;
    private bool initialAvailable=true;
    public AGB(QGB backend){
        initial=backend;
    }

    public QGB O(){
        QGB backend;

        // Protect the stack.
        lock (pool) {
                // The backend passed to the constructor is handed out once before the pool is
                // used.
                if (initialAvailable){
                    initialAvailable=false;
                    backend=initial;
                }else if (pool.Count>1){
                    backend=pool.Pop();
                }else{
                    // This branch assumes the stack is non-empty; if it is empty, Pop throws.
                    QGB template=pool.Pop();
                    backend=template.RG();
                    pool.Push(template);
                }
        }
        return backend;
    }

    public void O(QGB backend){
        lock (pool){
            pool.Push(backend);
        }
    }

    private Stack<QGB> pool=new Stack<QGB>();
}
}
