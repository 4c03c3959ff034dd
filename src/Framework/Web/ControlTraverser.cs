namespace Telerik.Framework.Web
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Web.UI;

    /// <summary>
    /// Enumerates every control below a root control, in the order the <see cref="TraverseMethod"/> describes.
    /// The root itself is not returned.
    /// </summary>
    public class ControlTraverser : IEnumerable
    {
        private Control root;
        private TraverseMethod method;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlTraverser"/> class.
        /// </summary>
        /// <param name="root">The control whose subtree is walked.</param>
        /// <param name="method">The traverse order.</param>
        public ControlTraverser(Control root, TraverseMethod method)
        {
            this.root = root;
            this.method = method;
        }

        /// <summary>
        /// Returns an enumerator over the controls of the subtree.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            if (this.root == null)
            {
                yield break;
            }
            if (this.method == TraverseMethod.BreadthFirst)
            {
                Queue<Control> queue = new Queue<Control>();
                queue.Enqueue(this.root);
                while (queue.Count > 0)
                {
                    Control current = queue.Dequeue();
                    foreach (Control child in current.Controls)
                    {
                        yield return child;
                        queue.Enqueue(child);
                    }
                }
            }
            else
            {
                foreach (Control control in this.DepthFirst(this.root))
                {
                    yield return control;
                }
            }
        }

        private IEnumerable<Control> DepthFirst(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control descendant in this.DepthFirst(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
